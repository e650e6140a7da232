/*
 * Exposes a value read-only, with subscriptions that receive two-argument callbacks.
 */
using System;

namespace _Project.Develop.Runtime.Utilities.Foundation.Reactive
{
    public interface IReadOnlyVariable<out T>
    {
        T Value { get; }

        IDisposable Subscribe(Action<T, T> action);
    }
}
