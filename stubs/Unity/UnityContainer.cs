// Stand-in for Microsoft.Practices.Unity (Unity 1.x/2.x dependency injection container): registers types and
// instances and resolves them, building unregistered classes through their longest public constructor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.Unity
{
    public abstract partial class LifetimeManager { }
    public partial class ContainerControlledLifetimeManager : LifetimeManager { }
    public partial class TransientLifetimeManager : LifetimeManager { }

    public partial interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager);
        IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime);
        IUnityContainer RegisterInstance<T>(T instance);
        object Resolve(Type t, string name);
        T Resolve<T>();
        T Resolve<T>(string name);
        bool IsRegistered(Type t, string name);
        IUnityContainer CreateChildContainer();
    }

    public partial class UnityContainer : IUnityContainer
    {
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
        private readonly Dictionary<string, bool> _singleton = new Dictionary<string, bool>();
        private readonly Dictionary<string, object> _instances = new Dictionary<string, object>();

        private static string Key(Type t, string name) { return t.FullName + "|" + name; }

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager)
        {
            var k = Key(from, name);
            _types[k] = to;
            _singleton[k] = lifetimeManager is ContainerControlledLifetimeManager;
            _instances.Remove(k);
            return this;
        }

        public IUnityContainer RegisterInstance(Type t, string name, object instance, LifetimeManager lifetime)
        {
            // The lifetime argument is ignored here, so the instance is always kept, unlike Unity,
            // which stores it through the given lifetime manager.
            _instances[Key(t, name)] = instance;
            return this;
        }

        public IUnityContainer RegisterInstance<T>(T instance) { return RegisterInstance(typeof(T), null, instance, null); }

        public T Resolve<T>() { return (T)Resolve(typeof(T), null); }
        public T Resolve<T>(string name) { return (T)Resolve(typeof(T), name); }

        private UnityContainer _parent;

        /// <summary>A child sees its parent's registrations; its own ones stay in the child.</summary>
        public IUnityContainer CreateChildContainer() { return new UnityContainer { _parent = this }; }

        public bool IsRegistered(Type t, string name)
        {
            var k = Key(t, name);
            return _types.ContainsKey(k) || _instances.ContainsKey(k) || (_parent != null && _parent.IsRegistered(t, name));
        }

        public object Resolve(Type t, string name)
        {
            var k = Key(t, name);
            object o;
            if (_instances.TryGetValue(k, out o)) return o;
            if (_parent != null && !_types.ContainsKey(k) && _parent.IsRegistered(t, name)) return _parent.Resolve(t, name);
            Type to;
            var concrete = _types.TryGetValue(k, out to) ? to : t;
            if (concrete.IsInterface || concrete.IsAbstract)
                throw new InvalidOperationException("The current type, " + t.FullName + ", is an interface and cannot be constructed.");
            // Among constructors of equal greatest length this stub takes the first, while Unity
            // throws because it cannot choose; this stub also ignores InjectionConstructor
            // attributes, which Unity honors.
            var ctor = concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            o = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray());
            bool single;
            if (_singleton.TryGetValue(k, out single) && single) _instances[k] = o;
            return o;
        }

        /// <summary>
        /// Clearing drops kept instances without disposing them, unlike Unity, which disposes the
        /// objects its container-controlled lifetime managers own.
        /// </summary>
        public void Dispose() { _instances.Clear(); }
    }

    public static partial class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType(this IUnityContainer c, Type from, Type to, LifetimeManager lifetimeManager)
        { return c.RegisterType(from, to, null, lifetimeManager); }
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer c) where TTo : TFrom
        { return c.RegisterType(typeof(TFrom), typeof(TTo), null, null); }
        public static IUnityContainer RegisterInstance<T>(this IUnityContainer c, T instance)
        { return c.RegisterInstance(typeof(T), null, instance, null); }
        public static IUnityContainer RegisterInstance<T>(this IUnityContainer c, string name, T instance)
        { return c.RegisterInstance(typeof(T), name, instance, null); }
        public static object Resolve(this IUnityContainer c, Type t) { return c.Resolve(t, null); }
        public static bool IsRegistered<T>(this IUnityContainer c) { return c.IsRegistered(typeof(T), null); }
    }
}
