/*
 * Points a UI input module at a CommonInputReader's UI actions and keeps the module enabled only
 * while the reader is in UI mode. Initialize creates runtime action references for pointer, click,
 * scroll, navigation, submit and cancel, and clears the module's other bindings. It then
 * subscribes to ModeChanged. Release runs on destroy and at the start of every Initialize, and
 * reverses all of this.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace _Project.Develop.Runtime.Utilities.Input.Common
{
    [RequireComponent(typeof(InputSystemUIInputModule))]
    public class CommonInputUIBinding : MonoBehaviour
    {
        /// <summary>
        /// Every reference made by Reference is kept here so Release can destroy it.
        /// </summary>
        private readonly List<InputActionReference> _references = new List<InputActionReference>();

        private CommonInputReader _reader;
        private InputSystemUIInputModule _module;

        public void Initialize(CommonInputReader reader)
        {
            if (reader == null) throw new ArgumentNullException(nameof(reader));
            // Releasing first lets Initialize be called again without a second ModeChanged
            // subscription or leftover references.
            Release();
            _reader = reader;
            _module = GetComponent<InputSystemUIInputModule>();
            // The module stays disabled while its actions are swapped; Refresh below turns it back
            // on only in UI mode.
            _module.enabled = false;

            var actions = reader.Actions;
            _module.actionsAsset = actions.asset;
            _module.point = Reference(actions.UI.Point);
            _module.leftClick = Reference(actions.UI.Click);
            _module.scrollWheel = Reference(actions.UI.ScrollWheel);
            _module.move = Reference(actions.UI.Navigate);
            _module.submit = Reference(actions.UI.Submit);
            _module.cancel = Reference(actions.UI.Cancel);
            _module.rightClick = null;
            _module.middleClick = null;
            _module.trackedDevicePosition = null;
            _module.trackedDeviceOrientation = null;

            _reader.ModeChanged += Refresh;
            Refresh();
        }

        /// <summary>
        /// InputActionReference.Create makes a new ScriptableObject on each call, so each instance
        /// is tracked for destruction.
        /// </summary>
        private InputActionReference Reference(InputAction action)
        {
            var reference = InputActionReference.Create(action);
            _references.Add(reference);
            return reference;
        }

        private void Refresh()
        {
            if (_module != null) _module.enabled = _reader.CurrentMode == CommonInputMode.UI;
        }

        private void OnDestroy() => Release();

        private void Release()
        {
            // With no reader there was no completed Initialize, so there is nothing to undo.
            if (_reader == null) return;
            _reader.ModeChanged -= Refresh;
            if (_module != null)
            {
                _module.enabled = false;
                _module.point = null;
                _module.leftClick = null;
                _module.scrollWheel = null;
                _module.move = null;
                _module.submit = null;
                _module.cancel = null;
                _module.actionsAsset = null;
            }
            foreach (var reference in _references)
                if (reference != null) Destroy(reference);
            _references.Clear();
            _reader = null;
            _module = null;
        }
    }
}
