/*
 * Builds an Input System action asset in code, with a Global map holding Pause and a UI map
 * holding navigation, submit, cancel and pointer actions. The maps are handed out through small
 * wrapper structs. Each struct keeps only a reference to this object, so reading Global or UI
 * makes a new struct each time but returns the same InputAction instances. New maps start
 * disabled: a caller enables the ones it needs through the structs, and Disable turns off the
 * whole asset.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace _Project.Develop.Runtime.Utilities.Input.Unity
{
    /// <summary>
    /// The C# class of the CommonInput actions asset, in the shape the Input System generates: the
    /// asset, one wrapper per action map with its actions, and Disable and Dispose.
    /// </summary>
    public class CommonInput : IDisposable
    {
        private readonly InputActionMap _global;
        private readonly InputAction _globalPause;

        private readonly InputActionMap _ui;
        private readonly InputAction _uiNavigate;
        private readonly InputAction _uiSubmit;
        private readonly InputAction _uiCancel;
        private readonly InputAction _uiPoint;
        private readonly InputAction _uiClick;
        private readonly InputAction _uiScrollWheel;

        public CommonInput()
        {
            // The asset is a ScriptableObject created at runtime, which is why Dispose destroys it
            // through Object.Destroy.
            asset = ScriptableObject.CreateInstance<InputActionAsset>();

            // Global
            _global = asset.AddActionMap("Global");
            _globalPause = _global.AddAction("Pause", InputActionType.Button, "<Keyboard>/escape");
            // This is a second binding on the same action, so either Escape or the gamepad start
            // button triggers Pause.
            _globalPause.AddBinding("<Gamepad>/start");

            // UI
            _ui = asset.AddActionMap("UI");
            _uiNavigate = _ui.AddAction("Navigate", InputActionType.Value);
            // Each 2DVector composite combines four keys into one Vector2, so WASD and the arrow
            // keys both feed Navigate alongside the stick and the d-pad.
            _uiNavigate.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
            _uiNavigate.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/upArrow")
                .With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow")
                .With("Right", "<Keyboard>/rightArrow");
            _uiNavigate.AddBinding("<Gamepad>/leftStick");
            _uiNavigate.AddBinding("<Gamepad>/dpad");
            _uiSubmit = _ui.AddAction("Submit", InputActionType.Button, "<Keyboard>/enter");
            _uiSubmit.AddBinding("<Gamepad>/buttonSouth");
            // Escape is bound both here and to Pause, so with both maps enabled one press fires
            // both actions.
            _uiCancel = _ui.AddAction("Cancel", InputActionType.Button, "<Keyboard>/escape");
            _uiCancel.AddBinding("<Gamepad>/buttonEast");
            _uiPoint = _ui.AddAction("Point", InputActionType.Value, "<Mouse>/position");
            _uiClick = _ui.AddAction("Click", InputActionType.Button, "<Mouse>/leftButton");
            _uiScrollWheel = _ui.AddAction("ScrollWheel", InputActionType.Value, "<Mouse>/scroll");
        }

        public InputActionAsset asset { get; }

        public GlobalActions Global => new GlobalActions(this);
        public UIActions UI => new UIActions(this);

        /// <summary>
        /// Disables every map in the asset at once; re-enabling goes map by map through the
        /// structs.
        /// </summary>
        public void Disable() => asset.Disable();

        public void Dispose() => UnityEngine.Object.Destroy(asset);

        public readonly struct GlobalActions
        {
            private readonly CommonInput _wrapper;

            public GlobalActions(CommonInput wrapper) => _wrapper = wrapper;

            public InputAction Pause => _wrapper._globalPause;

            public void Enable() => _wrapper._global.Enable();
        }

        public readonly struct UIActions
        {
            private readonly CommonInput _wrapper;

            public UIActions(CommonInput wrapper) => _wrapper = wrapper;

            public InputAction Navigate => _wrapper._uiNavigate;
            public InputAction Submit => _wrapper._uiSubmit;
            public InputAction Cancel => _wrapper._uiCancel;
            public InputAction Point => _wrapper._uiPoint;
            public InputAction Click => _wrapper._uiClick;
            public InputAction ScrollWheel => _wrapper._uiScrollWheel;

            public void Enable() => _wrapper._ui.Enable();
        }
    }
}
