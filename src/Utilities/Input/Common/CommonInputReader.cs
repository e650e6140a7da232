/*
 * Wraps one shared action collection that has a Global map and a UI map, and uses a single mode to
 * decide which map is live. Initialize must run once before SetMode. It starts with every action
 * disabled and hooks the Pause and Cancel callbacks. Each mode switch raises ModeChanged, which
 * other readers use to turn their own actions on or off. Pause is forwarded only in Gameplay and
 * Cancel only in UI.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Input.Unity;
using UnityEngine.InputSystem;

namespace _Project.Develop.Runtime.Utilities.Input.Common
{
    public class CommonInputReader : ICommonInput, IInitializable, IDisposable
    {
        private readonly CommonInput _actions = new CommonInput();
        private bool _initialized;
        private bool _disposed;

        public CommonInputMode CurrentMode { get; private set; }

        /// <summary>
        /// Exposes the underlying actions inside the assembly so the UI input module can bind to
        /// these same action instances.
        /// </summary>
        internal CommonInput Actions => _actions;

        public event Action ModeChanged;
        public event Action PausePressed;
        public event Action CancelPressed;

        public void Initialize()
        {
            ThrowIfDisposed();
            // A second call returns early so the performed callbacks are not added twice.
            if (_initialized) return;
            _actions.Disable();
            _actions.Global.Pause.performed += OnPause;
            _actions.UI.Cancel.performed += OnCancel;
            _initialized = true;
        }

        public void SetMode(CommonInputMode mode)
        {
            ThrowIfDisposed();
            if (!_initialized) throw new InvalidOperationException("Common input must be initialized before use.");
            if (!Enum.IsDefined(typeof(CommonInputMode), mode)) throw new ArgumentOutOfRangeException(nameof(mode));
            // Setting the current mode again does nothing, so ModeChanged fires only on a real
            // change.
            if (CurrentMode == mode) return;

            // Everything is disabled first so that at most one map is active afterwards; a mode
            // with no case below, such as Disabled, leaves both maps off.
            _actions.Disable();
            CurrentMode = mode;
            switch (mode)
            {
                case CommonInputMode.UI: _actions.UI.Enable(); break;
                case CommonInputMode.Gameplay: _actions.Global.Enable(); break;
            }
            ModeChanged?.Invoke();
        }

        private void OnPause(InputAction.CallbackContext context)
        {
            if (CurrentMode == CommonInputMode.Gameplay) PausePressed?.Invoke();
        }

        private void OnCancel(InputAction.CallbackContext context)
        {
            if (CurrentMode == CommonInputMode.UI) CancelPressed?.Invoke();
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            if (_initialized)
            {
                _actions.Global.Pause.performed -= OnPause;
                _actions.UI.Cancel.performed -= OnCancel;
            }
            _actions.Disable();
            _actions.Dispose();
            CurrentMode = CommonInputMode.Disabled;
            // Subscribers are dropped without raising ModeChanged, so listeners are not told that
            // the mode became Disabled.
            ModeChanged = null;
            PausePressed = null;
            CancelPressed = null;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(CommonInputReader));
        }
    }
}
