/*
 * Defines a presenter that can be initialized and disposed, with explicit Subscribe and
 * Unsubscribe calls for its event handling.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.DI;

namespace _Project.Develop.Runtime.UI.Core
{
    public interface ISubscribedPresenter : IPresenter, IDisposable, IInitializable
    {
        void Subscribe();
        void Unsubscribe();
    }
}
