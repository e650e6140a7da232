/*
 * Defines subscribe-only events, with and without a payload. Each subscription returns an
 * IDisposable that the caller keeps in order to unsubscribe later.
 */
using System;

namespace _Project.Develop.Runtime.Utilities.Foundation.Reactive
{
    public interface IReadOnlyEvent
    {
        IDisposable Subscribe(Action action);
    }

    public interface IReadOnlyEvent<out T>
    {
        IDisposable Subscribe(Action<T> action);
    }
}
