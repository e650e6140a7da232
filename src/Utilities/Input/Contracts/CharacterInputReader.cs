/*
 * Owns a private set of gameplay input actions, built and bound in the constructor, and enables
 * them only while the shared common input is in Gameplay mode. Initialize subscribes to
 * ModeChanged and syncs once. From then on, every query returns false or zero unless the reader is
 * initialized, not disposed and in Gameplay. Interact and place-tent presses can be claimed once
 * per frame through the TryConsume methods. Any number of callers can read the other presses.
 */
using System;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Input.Common;
using UnityEngine;
using UnityEngine.InputSystem;

namespace _Project.Develop.Runtime.Utilities.Input.Contracts
{
    public class CharacterInputReader : ICharacterInput, IInitializable, IDisposable
    {
        private readonly ICommonInput _commonInput;
        private readonly InputAction _move;
        private readonly InputAction _placeTent;
        private readonly InputAction _interact;
        private readonly InputAction _packTent;
        private readonly InputAction _jump;
        private readonly InputAction _device;
        private readonly InputAction _bag;

        private bool _initialized;
        private bool _disposed;

        public CharacterInputReader(ICommonInput commonInput)
        {
            _commonInput = commonInput ?? throw new ArgumentNullException(nameof(commonInput));

            // Several bindings feed one float: each 1DAxis composite yields -1, 0 or 1 from its
            // key pair, and the gamepad stick x passes through a deadzone processor; the Input
            // System lets the most actuated control drive the value.
            _move = new InputAction("Move", InputActionType.Value, binding: null, interactions: null, processors: null, expectedControlType: "Axis");
            _move.AddCompositeBinding("1DAxis")
                .With("Negative", "<Keyboard>/a")
                .With("Positive", "<Keyboard>/d");
            _move.AddCompositeBinding("1DAxis")
                .With("Negative", "<Keyboard>/leftArrow")
                .With("Positive", "<Keyboard>/rightArrow");
            _move.AddBinding("<Gamepad>/leftStick/x").WithProcessor("axisDeadzone");
            _move.AddBinding("<Gamepad>/dpad/x");

            _placeTent = new InputAction("PlaceTent", InputActionType.Button, "<Keyboard>/f");
            _interact = new InputAction("Interact", InputActionType.Button, "<Keyboard>/e");
            _packTent = new InputAction("PackTent", InputActionType.Button, "<Keyboard>/q");
            _jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
            _jump.AddBinding("<Keyboard>/w");
            _jump.AddBinding("<Keyboard>/upArrow");
            _jump.AddBinding("<Gamepad>/buttonSouth");
            _device = new InputAction("MagneticDevice", InputActionType.Button, "<Mouse>/leftButton");
            _device.AddBinding("<Gamepad>/rightTrigger");
            _bag = new InputAction("Bag", InputActionType.Button, "<Mouse>/rightButton");
            _bag.AddBinding("<Gamepad>/buttonWest");
        }

        public void Initialize()
        {
            if (_disposed) throw new ObjectDisposedException(nameof(CharacterInputReader));
            if (_initialized) return;
            _initialized = true;
            _commonInput.ModeChanged += UpdateMode;
            UpdateMode();
        }

        /// <summary>
        /// These start at -1 so that no frame count, which is never negative, matches before the
        /// first claim.
        /// </summary>
        private int _interactConsumedFrame = -1;
        private int _placeTentConsumedFrame = -1;

        public CommonInputMode CurrentMode => _commonInput.CurrentMode;

        public float Move => _initialized && !_disposed && CurrentMode == CommonInputMode.Gameplay
            ? _move.ReadValue<float>()
            : 0f;

        /// <summary>
        /// This is also false once TryConsumePlaceTent has claimed the press in the current frame,
        /// so callers that only peek see the claim too.
        /// </summary>
        public bool PlaceTentPressed => _initialized && !_disposed
            && CurrentMode == CommonInputMode.Gameplay
            && _placeTentConsumedFrame != Time.frameCount
            && _placeTent.WasPressedThisFrame();

        /// <summary>
        /// The first caller per frame wins: for a press in frame 120, the first call stores 120 and
        /// returns true, later calls in frame 120 return false, and in frame 121 the stored value
        /// no longer matches.
        /// </summary>
        public bool TryConsumeInteract()
        {
            if (!_initialized || _disposed || CurrentMode != CommonInputMode.Gameplay
                || _interactConsumedFrame == Time.frameCount || !_interact.WasPressedThisFrame()) return false;
            _interactConsumedFrame = Time.frameCount;
            return true;
        }

        public bool TryConsumePlaceTent()
        {
            if (!PlaceTentPressed) return false;
            _placeTentConsumedFrame = Time.frameCount;
            return true;
        }

        /// <summary>
        /// Unlike interact and place tent, this press has no claim, so every caller in the frame
        /// sees it.
        /// </summary>
        public bool PackTentPressed => _initialized && !_disposed
            && CurrentMode == CommonInputMode.Gameplay
            && _packTent.WasPressedThisFrame();

        public bool JumpPressed => IsGameplayReady && _jump.WasPressedThisFrame();
        public bool DeviceHeld => IsGameplayReady && _device.IsPressed();
        public bool BagPressed => IsGameplayReady && _bag.WasPressedThisFrame();
        public bool BagAimHeld => IsGameplayReady && _bag.IsPressed();

        /// <summary>
        /// Reads the mouse directly instead of an owned action, so only the mode gate applies and
        /// there is no gamepad binding; the same left click also drives DeviceHeld.
        /// </summary>
        public bool BagThrowPressed => IsGameplayReady && Mouse.current != null
            && Mouse.current.leftButton.wasPressedThisFrame;

        private bool IsGameplayReady => _initialized && !_disposed
            && CurrentMode == CommonInputMode.Gameplay;

        /// <summary>
        /// Runs at Initialize and on every ModeChanged, so the owned actions are enabled only in
        /// Gameplay.
        /// </summary>
        private void UpdateMode()
        {
            if (CurrentMode == CommonInputMode.Gameplay)
            {
                _move.Enable(); _placeTent.Enable(); _interact.Enable();
                _packTent.Enable(); _jump.Enable(); _device.Enable(); _bag.Enable();
            }
            else
            {
                _move.Disable(); _placeTent.Disable(); _interact.Disable();
                _packTent.Disable(); _jump.Disable(); _device.Disable(); _bag.Disable();
            }
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            // The subscription exists only after Initialize, so it is removed only in that case;
            // each action is disabled before it is disposed.
            if (_initialized) _commonInput.ModeChanged -= UpdateMode;
            _move.Disable(); _move.Dispose(); _placeTent.Disable(); _placeTent.Dispose();
            _interact.Disable(); _interact.Dispose(); _packTent.Disable(); _packTent.Dispose();
            _jump.Disable(); _jump.Dispose(); _device.Disable(); _device.Dispose();
            _bag.Disable(); _bag.Dispose();
        }
    }
}
