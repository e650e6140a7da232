// Stand-in for Unity's Input System package: Keyboard, Mouse and Gamepad hold the control values the host sets.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputDevice
    {
        private static readonly HashSet<string> s_VectorControls = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "position", "scroll", "leftStick", "rightStick", "dpad"
        };

        private Dictionary<string, float> m_Current = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, float> m_Previous = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, float> m_Pending = new Dictionary<string, float>(StringComparer.OrdinalIgnoreCase);

        internal void Set(string control, float value)
        {
            m_Pending[control] = value;
        }

        internal void Roll()
        {
            m_Previous = new Dictionary<string, float>(m_Current, StringComparer.OrdinalIgnoreCase);
            foreach (var pair in m_Pending)
                m_Current[pair.Key] = pair.Value;
            m_Pending.Clear();
        }

        // A stick's or d-pad's x and y also take its right/left and up/down directions.
        internal float ReadFloat(string control, bool previous = false)
        {
            var state = previous ? m_Previous : m_Current;
            state.TryGetValue(control, out float value);
            string stem = control.Length > 2 ? control.Substring(0, control.Length - 2) : null;
            if (control.EndsWith("/x", StringComparison.OrdinalIgnoreCase))
                value += Raw(state, stem + "/right") - Raw(state, stem + "/left");
            else if (control.EndsWith("/y", StringComparison.OrdinalIgnoreCase))
                value += Raw(state, stem + "/up") - Raw(state, stem + "/down");
            return value;
        }

        private static float Raw(Dictionary<string, float> state, string control)
        {
            state.TryGetValue(control, out float value);
            return value;
        }

        internal Vector2 ReadVector(string control)
        {
            return new Vector2(ReadFloat(control + "/x"), ReadFloat(control + "/y"));
        }

        // Sticks, the d-pad, position and scroll read as a Vector2; buttons and axes as x.
        internal Vector2 Read(string control)
        {
            return s_VectorControls.Contains(control) ? ReadVector(control) : new Vector2(ReadFloat(control), 0f);
        }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current => (Keyboard)InputSystem.Device("Keyboard");

        /// <summary>
        /// Only these three keys exist in this stub, while Unity's Keyboard has a key control for
        /// every key.
        /// </summary>
        public KeyControl spaceKey { get; }
        public KeyControl enterKey { get; }
        public KeyControl escapeKey { get; }

        internal Keyboard()
        {
            spaceKey = new KeyControl(this, "space");
            enterKey = new KeyControl(this, "enter");
            escapeKey = new KeyControl(this, "escape");
        }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current => (Mouse)InputSystem.Device("Mouse");

        public ButtonControl leftButton { get; }
        public Vector2Control position { get; }

        internal Mouse()
        {
            leftButton = new ButtonControl(this, "leftButton");
            position = new Vector2Control(this, "position");
        }
    }

    public class Gamepad : InputDevice
    {
        /// <summary>
        /// Never null in this stub, because a gamepad is always created with the other devices,
        /// while Unity's Gamepad.current is null when no gamepad is connected.
        /// </summary>
        public static Gamepad current => (Gamepad)InputSystem.Device("Gamepad");

        public ButtonControl buttonSouth { get; }

        internal Gamepad()
        {
            buttonSouth = new ButtonControl(this, "buttonSouth");
        }
    }
}
