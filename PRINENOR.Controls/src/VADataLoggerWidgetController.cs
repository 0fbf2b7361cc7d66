/*
 * A widget controller that, when constructed, registers itself as the controller of its DeviceUI
 * and obtains an update event from the container's event aggregator. Callers start or stop a
 * single subscription from the inherited subscription collection by its position. In auto-stop
 * mode, each incoming event unsubscribes its sender, and once no subscription is still active the
 * widget is marked unsubscribable and an update event is published. The recorder flags and sample
 * interval are plain stored values that this class itself never reads.
 */
using DPI.Client;
using DPI.Core;
using DPI.Network;
using DPI.UI;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using System.Linq;
using PRINENOR.Controls.Events;

namespace PRINENOR.Controls
{
	public class VADataLoggerWidgetController : WidgetController
	{
		public VADataLoggerWidgetController(IDevice context) : base(context)
		{
			// The context must be a DeviceUI. Any other type gives null from the cast, and the
			// next line then throws a NullReferenceException.
			var device = context as DeviceUI;
			device.Controller = this;
			// Without a container, both the aggregator and the update event stay null. Publishing
			// is then skipped later, because it checks the event for null first.
			if (device.UnityContainer != null)
			{
				this._EventAggregator = device.UnityContainer.Resolve<IEventAggregator>();
			}
			if (this._EventAggregator != null)
			{
				this._UpdateControlEvent = this._EventAggregator.GetEvent<UpdateControlEvent>();
			}
		}

		/// <summary>
		/// This property reads and writes the _IsDataEvent field. Setting it has no other effect.
		/// </summary>
		public bool IsRecorderEvent
		{
			get
			{
				return this._IsDataEvent;
			}
			set
			{
				this._IsDataEvent = value;
			}
		}

		public bool IsDataRecorder
		{
			get
			{
				return this._IsDataRecorder;
			}
			set
			{
				this._IsDataRecorder = value;
			}
		}

		public bool IsDataTRecorder
		{
			get
			{
				return this._IsDataTRecorder;
			}
			set
			{
				this._IsDataTRecorder = value;
			}
		}

		public int SampleInterval
		{
			get
			{
				return this._SampleInterval;
			}
			set
			{
				this._SampleInterval = value;
			}
		}

		/// <summary>
		/// The method walks the enumeration with a counter to find the item at collectionIndex. The
		/// guard allows an index equal to Count: with 3 subscriptions, index 3 passes the guard,
		/// matches nothing and returns silently. A null item at the index is also ignored.
		/// </summary>
		public void Subscribe(int collectionIndex)
		{
			if (this._Subscriptions != null && collectionIndex >= 0 && collectionIndex <= this._Subscriptions.Count<IDeviceDataSubscription>())
			{
				if (!base.CanSubscribe())
				{
					return;
				}
				int i = 0;
				foreach (IDeviceDataSubscription subscription in this._Subscriptions)
				{
					if (i == collectionIndex && subscription != null)
					{
						// The handler is attached before Subscribe is called, so the first event
						// raised is not missed.
						subscription.DeviceSubscriptionEvent += new DeviceSubscriptionEventDelegate(this.Subscription_DeviceSubscriptionEvent);
						base.Device.AddSubscription(subscription);
						subscription.Subscribe();
						return;
					}
					i++;
				}
			}
		}

		/// <summary>
		/// This method detaches the handler and removes the subscription from the device. It does
		/// not call the subscription's own Unsubscribe; that call happens in the event handler
		/// below.
		/// </summary>
		public void UnSubscribe(int collectionIndex)
		{
			if (this._Subscriptions != null && collectionIndex >= 0 && collectionIndex <= this._Subscriptions.Count<IDeviceDataSubscription>())
			{
				if (!base.CanSubscribe())
				{
					return;
				}
				int i = 0;
				foreach (IDeviceDataSubscription subscription in this._Subscriptions)
				{
					if (i == collectionIndex && subscription != null)
					{
						// Removing a freshly built delegate works because delegate equality
						// compares the target and method, not the delegate instance.
						subscription.DeviceSubscriptionEvent -= new DeviceSubscriptionEventDelegate(this.Subscription_DeviceSubscriptionEvent);
						base.Device.RemoveSubscription(subscription);
						return;
					}
					i++;
				}
			}
		}

		protected override void Subscription_DeviceSubscriptionEvent(object sender, SubscriptionEvent eventArgs)
		{
			base.Subscription_DeviceSubscriptionEvent(sender, eventArgs);
			if (base.IsAutoStopAfterOneCompleRead)
			{
				IDeviceDataSubscription subscription = sender as IDeviceDataSubscription;
				if (subscription != null)
				{
					// The match is by Name, so with duplicate names the first one in the
					// collection is the one marked inactive. The sender itself is unsubscribed on
					// the next line whether or not it has updated once.
					if (this._Subscriptions.Where((IDeviceDataSubscription S) => S.Name == subscription.Name).FirstOrDefault() != null && this._Subscriptions.Where((IDeviceDataSubscription S) => S.Name == subscription.Name).FirstOrDefault().IsUpdatedOnce)
					{
                        this._Subscriptions.Where((IDeviceDataSubscription S) => S.Name == subscription.Name).FirstOrDefault().IsActive = false;
					}
					subscription.Unsubscribe();
					// FirstOrDefault returns null when every subscription is inactive, or when the
					// collection is empty. In either case the widget stops being subscribable.
					if (this._Subscriptions.Where((IDeviceDataSubscription S) => S.IsActive).FirstOrDefault() == null)
					{
						base.IsSubscribable = false;
						if (this._UpdateControlEvent != null)
						this._UpdateControlEvent.Publish(new WidgetInfo
						{
							EventName = "OnSubscribtionEvent"
						});
					}
				}
			}
		}

		/// <summary>
		/// References to the aggregator and event are dropped only when disposing is true. The base
		/// Dispose runs in both cases.
		/// </summary>
		protected override void Dispose(bool isDisposable)
		{
			if (isDisposable)
			{
				this._UpdateControlEvent = null;
				this._EventAggregator = null;
			}
			base.Dispose(isDisposable);
		}

		private IEventAggregator _EventAggregator;

		private UpdateControlEvent _UpdateControlEvent;

		private bool _IsDataEvent;

		private bool _IsDataRecorder;

		private bool _IsDataTRecorder;

		private int _SampleInterval;
	}
}
