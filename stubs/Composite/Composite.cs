// Stand-in for Microsoft.Practices.Composite (Composite Application Library / Prism 2): the event aggregator,
// CompositePresentationEvent<T> and DelegateCommand<T>, doing their real work (publish, subscribe, execute).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Composite.Events
{
    public partial interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public enum ThreadOption { PublisherThread, UIThread, BackgroundThread }

    public partial class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid _token = Guid.NewGuid();
        public bool Equals(SubscriptionToken other) { return other != null && _token == other._token; }
        public override bool Equals(object obj) { return Equals(obj as SubscriptionToken); }
        public override int GetHashCode() { return _token.GetHashCode(); }
    }

    public abstract partial class EventBase
    {
        protected readonly List<KeyValuePair<SubscriptionToken, Delegate>> Subscriptions = new List<KeyValuePair<SubscriptionToken, Delegate>>();

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (Subscriptions) Subscriptions.RemoveAll(s => s.Key.Equals(token));
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (Subscriptions) return Subscriptions.Any(s => s.Key.Equals(token));
        }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Events
{
    using Microsoft.Practices.Composite.Events;

    public partial class CompositePresentationEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Here threadOption and keepSubscriberReferenceAlive are ignored: every subscriber is held
        /// by a strong reference and called on the publishing thread. Prism differs: it calls
        /// UIThread subscribers through the dispatcher and BackgroundThread ones on the thread
        /// pool, and it holds subscribers by weak reference when keepSubscriberReferenceAlive is
        /// false.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null) throw new ArgumentNullException("action");
            var token = new SubscriptionToken();
            Action<TPayload> call = filter == null ? action : p => { if (filter(p)) action(p); };
            lock (Subscriptions) Subscriptions.Add(new KeyValuePair<SubscriptionToken, Delegate>(token, call));
            // Only the latest token is kept for each action. If the same action is subscribed
            // twice, Unsubscribe(action) removes only the later subscription, whereas Prism finds
            // the subscription to remove by searching its subscription list for the action.
            _byAction[action] = token;
            return token;
        }

        private readonly Dictionary<Delegate, SubscriptionToken> _byAction = new Dictionary<Delegate, SubscriptionToken>();

        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            SubscriptionToken token;
            if (subscriber != null && _byAction.TryGetValue(subscriber, out token)) { _byAction.Remove(subscriber); Unsubscribe(token); }
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            return subscriber != null && _byAction.ContainsKey(subscriber);
        }

        public virtual void Publish(TPayload payload)
        {
            Delegate[] targets;
            lock (Subscriptions) targets = Subscriptions.Select(s => s.Value).ToArray();
            foreach (Action<TPayload> a in targets) a(payload);
        }
    }
}

namespace Microsoft.Practices.Composite.Events
{
    using System.Collections.Concurrent;

    public partial class EventAggregator : IEventAggregator
    {
        private readonly ConcurrentDictionary<Type, EventBase> _events = new ConcurrentDictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            return (TEventType)_events.GetOrAdd(typeof(TEventType), t => new TEventType());
        }
    }
}

namespace Microsoft.Practices.Composite.Presentation.Commands
{
    public partial class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, null) { }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null) throw new ArgumentNullException("executeMethod");
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) { return _canExecuteMethod == null || _canExecuteMethod(parameter); }

        public void Execute(T parameter) { _executeMethod(parameter); }

        public void RaiseCanExecuteChanged() { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }

        bool ICommand.CanExecute(object parameter) { return CanExecute((T)parameter); }

        void ICommand.Execute(object parameter) { Execute((T)parameter); }
    }
}
