using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.UI.Confirm;
using _Project.Develop.Runtime.UI.Settings;
using UnityEngine;
using Object = UnityEngine.Object;

namespace _Project.Develop.Runtime.UI.Core.Popup
{
    /// <summary>
    /// Opens popups under the scene's popup layer. A close request hides the popup, then disposes
    /// its presenter, destroys its view and calls its closed callback.
    /// </summary>
    public abstract class PopupService : IDisposable
    {
        private readonly ProjectPresentersFactory _presentersFactory;
        private readonly Dictionary<PopupPresenterBase, (PopupViewBase View, Action Closed)> _popups = new();

        protected PopupService(ViewsFactory viewsFactory, ProjectPresentersFactory presentersFactory)
        {
            ViewsFactory = viewsFactory;
            _presentersFactory = presentersFactory;
        }

        protected ViewsFactory ViewsFactory { get; }

        protected abstract Transform PopupLayer { get; }

        public SettingsPopupPresenter OpenSettings(Action closed = null)
        {
            SettingsPopupView view = ViewsFactory.Create<SettingsPopupView>(ViewIDs.SettingsPopup, PopupLayer);
            SettingsPopupPresenter presenter = _presentersFactory.CreateSettingsPopupPresenter(view);
            OnPopupCreated(presenter, view, closed);
            return presenter;
        }

        /// <summary>
        /// The keys are looked up in the "UI" string table; the buttons read "Common.Confirm" and
        /// "Common.Cancel".
        /// </summary>
        public ConfirmPopupPresenter OpenConfirmation(string titleKey, string messageKey, Action confirmed,
            Action closed = null)
        {
            ConfirmPopupView view = ViewsFactory.Create<ConfirmPopupView>(ViewIDs.ConfirmPopup, PopupLayer);
            ConfirmPopupPresenter presenter =
                _presentersFactory.CreateConfirmPopupPresenter(view, titleKey, messageKey, confirmed);
            OnPopupCreated(presenter, view, closed);
            return presenter;
        }

        protected void OnPopupCreated(PopupPresenterBase presenter, PopupViewBase view, Action closed = null)
        {
            _popups.Add(presenter, (view, closed));
            presenter.CloseRequested += OnCloseRequested;
            presenter.Initialize();
            presenter.Show();
        }

        /// <summary>
        /// Closes every popup still open at once, without the hide animation, and calls their
        /// closed callbacks.
        /// </summary>
        public void Dispose()
        {
            foreach (PopupPresenterBase presenter in new List<PopupPresenterBase>(_popups.Keys))
                Close(presenter);
        }

        private void OnCloseRequested(PopupPresenterBase presenter)
        {
            // Unsubscribed first, so a second request while hiding starts no second hide.
            presenter.CloseRequested -= OnCloseRequested;
            presenter.Hide(() => Close(presenter));
        }

        private void Close(PopupPresenterBase presenter)
        {
            // A popup that Dispose closed while it was hiding is already gone.
            if (!_popups.Remove(presenter, out (PopupViewBase View, Action Closed) popup))
                return;

            presenter.CloseRequested -= OnCloseRequested;
            presenter.Dispose();
            Object.Destroy(popup.View.gameObject);
            popup.Closed?.Invoke();
        }
    }
}
