/*
 * Mediates the pause popup. It forwards the view's button clicks and the input's cancel action,
 * and raises SettingsRequested or MainMenuRequested for whoever owns the popup. Cancel goes to the
 * same handler as the Resume button. Initialize and Dispose wrap the base class's own setup and
 * teardown. Two flags gate every handler: _blocked mirrors SetInteractable, and _closing latches
 * once resume starts.
 */
using System;
using _Project.Develop.Runtime.UI.Core.Popup;
using _Project.Develop.Runtime.Utilities.CoroutinesManagement;
using _Project.Develop.Runtime.Utilities.Input.Common;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Pause
{
    public class PausePopupPresenter : PopupPresenterBase
    {
        private readonly PausePopupView _view;
        private readonly ICommonInput _input;
        private bool _blocked;
        private bool _closing;

        public event Action SettingsRequested;
        public event Action MainMenuRequested;

        public PausePopupPresenter(ICoroutinesPerformer coroutines, PausePopupView view, ICommonInput input) : base(coroutines)
        {
            _view = view;
            _input = input;
        }

        protected override PopupViewBase PopupView => _view;
        public GameObject FirstSelected => _view.FirstSelected;
        public GameObject SettingsSelected => _view.SettingsSelected;

        public override void Initialize()
        {
            base.Initialize();

            _view.ResumeClicked += OnResumeClicked;
            _view.SettingsClicked += OnSettingsClicked;
            _view.MainMenuClicked += OnMainMenuClicked;
            _input.CancelPressed += OnResumeClicked;
        }

        public override void Dispose()
        {
            _view.ResumeClicked -= OnResumeClicked;
            _view.SettingsClicked -= OnSettingsClicked;
            _view.MainMenuClicked -= OnMainMenuClicked;
            _input.CancelPressed -= OnResumeClicked;

            base.Dispose();
        }

        public void SetInteractable(bool value)
        {
            // The flag is kept here as well as on the buttons, because the cancel input bypasses
            // the buttons' interactable state.
            _blocked = !value;
            _view.SetInteractable(value);
        }

        private void OnResumeClicked()
        {
            if (_blocked || _closing) return;

            // _closing is a private flag that is never cleared. After the first resume, every
            // later click or cancel is ignored for the rest of this presenter's life, so the popup
            // cannot be closed twice.
            _closing = true;
            SetInteractable(false);
            OnCloseRequest();
        }

        private void OnSettingsClicked()
        {
            if (_blocked || _closing) return;

            SettingsRequested?.Invoke();
        }

        private void OnMainMenuClicked()
        {
            if (_blocked || _closing) return;

            MainMenuRequested?.Invoke();
        }
    }
}
