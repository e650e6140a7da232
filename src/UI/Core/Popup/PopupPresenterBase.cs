using System;
using System.Collections;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using DG.Tweening;

namespace _Project.Develop.Runtime.UI.Core.Popup
{
    /// <summary>
    /// Base of popup presenters. A subclass asks to close through OnCloseRequest; the popup
    /// service then hides the view, disposes the presenter and destroys the view.
    /// </summary>
    public abstract class PopupPresenterBase : IPresenter
    {
        private readonly ICoroutinesPerformer _coroutines;

        public event Action<PopupPresenterBase> CloseRequested;

        protected PopupPresenterBase(ICoroutinesPerformer coroutines)
        {
            _coroutines = coroutines;
        }

        protected abstract PopupViewBase PopupView { get; }

        public virtual void Initialize()
        {
        }

        public virtual void Dispose()
        {
        }

        public void Show() => PopupView.Show();

        /// <summary>
        /// Calls hidden once the hide animation has completed, or has been killed along with its
        /// view.
        /// </summary>
        public void Hide(Action hidden) => _coroutines.StartPerform(ProcessHide(hidden));

        protected void OnCloseRequest() => CloseRequested?.Invoke(this);

        private IEnumerator ProcessHide(Action hidden)
        {
            yield return PopupView.Hide().WaitForCompletion();
            hidden?.Invoke();
        }
    }
}
