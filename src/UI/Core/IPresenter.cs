using System;
using _Project.Develop.Runtime.Infrastructure.DI;

namespace _Project.Develop.Runtime.UI.Core
{
    /// <summary>
    /// Presenters subscribe in Initialize and release everything in Dispose. A presenter that the
    /// container creates is initialized and disposed by the container.
    /// </summary>
    public interface IPresenter : IInitializable, IDisposable
    {
    }
}
