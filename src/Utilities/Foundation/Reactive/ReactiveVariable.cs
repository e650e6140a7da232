using System;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Utilities.Foundation.Reactive
{
    /// <summary>
    /// A value that tells its subscribers the previous and the new value whenever it changes.
    /// Setting an equal value notifies nobody, and subscribing does not push the current value.
    /// </summary>
    public class ReactiveVariable<T> : IReadOnlyVariable<T>
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        private T _value;

        public ReactiveVariable(T value = default)
        {
            _value = value;
        }

        public T Value
        {
            get => _value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;

                T previousValue = _value;
                _value = value;

                // A copy, so a subscriber may unsubscribe while being notified.
                foreach (Subscription subscription in _subscriptions.ToArray())
                    subscription.Notify(previousValue, value);
            }
        }

        /// <summary>
        /// Disposing the returned handle unsubscribes.
        /// </summary>
        public IDisposable Subscribe(Action<T, T> action)
        {
            Subscription subscription = new Subscription(action, this);
            _subscriptions.Add(subscription);
            return subscription;
        }

        private class Subscription : IDisposable
        {
            private readonly Action<T, T> _action;
            private ReactiveVariable<T> _variable;

            public Subscription(Action<T, T> action, ReactiveVariable<T> variable)
            {
                _action = action;
                _variable = variable;
            }

            /// <summary>
            /// Skipped once disposed, even inside a notification that was already under way.
            /// </summary>
            public void Notify(T previousValue, T newValue)
            {
                if (_variable != null)
                    _action(previousValue, newValue);
            }

            public void Dispose()
            {
                _variable?._subscriptions.Remove(this);
                _variable = null;
            }
        }
    }
}
