using System;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Infrastructure.DI
{
    /// <summary>
    /// Holds one instance per registered type. A type is the key it was registered under, so an
    /// interface registration is found only by resolving that interface. Types missing here are
    /// resolved from the parent container.
    /// </summary>
    public class DIContainer : IDisposable
    {
        private readonly DIContainer _parent;
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();
        private readonly List<Registration> _registrationsOrder = new List<Registration>();
        private readonly List<object> _createdInstances = new List<object>();
        private readonly List<IInitializable> _pendingInitializables = new List<IInitializable>();

        private bool _isInitialized;
        private bool _isDisposed;

        public DIContainer() : this(null)
        {
        }

        public DIContainer(DIContainer parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The factory runs on first resolve, or in Initialize for a NonLazy registration, and
        /// receives this container.
        /// </summary>
        public IRegistrationOptions RegisterAsSingle<T>(Func<DIContainer, T> creator)
        {
            Registration registration = new Registration(typeof(T), container => creator(container));
            _registrations.Add(typeof(T), registration);
            _registrationsOrder.Add(registration);
            return registration;
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        /// <summary>
        /// Creates the NonLazy registrations in registration order, then initializes everything
        /// created so far, dependencies first. Instances created later are initialized as soon as
        /// their factory returns.
        /// </summary>
        public void Initialize()
        {
            foreach (Registration registration in _registrationsOrder)
            {
                if (registration.IsNonLazy)
                    Resolve(registration.Type);
            }

            _isInitialized = true;

            IInitializable[] pending = _pendingInitializables.ToArray();
            _pendingInitializables.Clear();

            foreach (IInitializable initializable in pending)
                initializable.Initialize();
        }

        /// <summary>
        /// Disposes the instances this container created, in reverse creation order, so each one
        /// goes before the instances it was built from. Parent instances are left alone.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;

            _isDisposed = true;

            for (int i = _createdInstances.Count - 1; i >= 0; i--)
            {
                if (_createdInstances[i] is IDisposable disposable)
                    disposable.Dispose();
            }

            _createdInstances.Clear();
            _pendingInitializables.Clear();
        }

        private object Resolve(Type type)
        {
            if (_registrations.TryGetValue(type, out Registration registration))
                return registration.HasInstance ? registration.Instance : Create(registration);

            if (_parent != null)
                return _parent.Resolve(type);

            throw new InvalidOperationException($"{type.Name} is not registered in this container or its parents.");
        }

        private object Create(Registration registration)
        {
            object instance = registration.Creator(this);
            registration.Instance = instance;
            registration.HasInstance = true;
            _createdInstances.Add(instance);

            if (instance is IInitializable initializable)
            {
                if (_isInitialized)
                    initializable.Initialize();
                else
                    _pendingInitializables.Add(initializable);
            }

            return instance;
        }

        private class Registration : IRegistrationOptions
        {
            public Registration(Type type, Func<DIContainer, object> creator)
            {
                Type = type;
                Creator = creator;
            }

            public Type Type { get; }
            public Func<DIContainer, object> Creator { get; }
            public bool IsNonLazy { get; private set; }
            public bool HasInstance { get; set; }
            public object Instance { get; set; }

            public void NonLazy() => IsNonLazy = true;
        }
    }
}
