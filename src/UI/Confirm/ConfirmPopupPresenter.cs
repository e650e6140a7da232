/*
 * Connects the confirm popup view and the shared cancel input to the popup close flow. Initialize
 * subscribes to the view's two buttons and to the cancel input, and Dispose removes the same three
 * handlers. Configure fills the texts and stores the callback. The first answer sets _closing and
 * raises the close request that the popup service turns into hide, dispose and destroy.
 */
using System;
using _Project.Develop.Runtime.UI.Core.Popup;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.Input.Common;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Confirm
{
    /// <summary>
    /// Asks one question. Confirm calls the confirmed callback and closes; Cancel and the cancel
    /// input close without calling it.
    /// </summary>
    public class ConfirmPopupPresenter : PopupPresenterBase
    {
        private readonly ConfirmPopupView _view;
        private readonly ICommonInput _input;
        /// <summary>
        /// Null until Configure is called; a popup confirmed without it just closes.
        /// </summary>
        private Action _confirmed;
        private bool _closing;

        public ConfirmPopupPresenter(ICoroutinesPerformer coroutines, ConfirmPopupView view, ICommonInput input)
            : base(coroutines)
        {
            _view = view;
            _input = input;
        }

        protected override PopupViewBase PopupView => _view;

        public GameObject FirstSelected => _view.FirstSelected;

        /// <summary>
        /// Takes texts that are already localized.
        /// </summary>
        public void Configure(string title, string message, string confirmText, string cancelText, Action confirmed)
        {
            _view.SetTexts(title, message, confirmText, cancelText);
            _confirmed = confirmed;
        }

        public override void Initialize()
        {
            base.Initialize();

            _view.ConfirmClicked += OnConfirmClicked;
            _view.CancelClicked += OnCancelClicked;
            // Cancel input goes to the same handler as the cancel button, so both close without
            // confirming.
            _input.CancelPressed += OnCancelClicked;
        }

        public override void Dispose()
        {
            _view.ConfirmClicked -= OnConfirmClicked;
            _view.CancelClicked -= OnCancelClicked;
            _input.CancelPressed -= OnCancelClicked;

            base.Dispose();
        }

        private void OnConfirmClicked()
        {
            // _closing is never reset, so only the first answer counts.
            if (_closing) return;

            _closing = true;
            // The callback runs before OnCloseRequest, so it acts while the popup is still shown,
            // before the hide starts.
            _confirmed?.Invoke();
            OnCloseRequest();
        }

        private void OnCancelClicked()
        {
            if (_closing) return;

            _closing = true;
            OnCloseRequest();
        }
    }
}
