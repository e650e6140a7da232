// Stand-in for Unity's Input System package: actions bound by control path, evaluated in the frame's input update.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputAction : IDisposable
    {
        public struct CallbackContext
        {
        }

        // A control path, or a composite ("1DAxis", "2DVector") with its named parts.
        internal sealed class Binding
        {
            public string path;
            public string composite;
            public bool axisDeadzone;
            public readonly List<KeyValuePair<string, string>> parts = new List<KeyValuePair<string, string>>();

            public Vector2 Read()
            {
                if (composite == null)
                {
                    Vector2 value = InputSystem.ReadControl(path);
                    if (axisDeadzone)
                        value.x = AxisDeadzone(value.x);
                    return value;
                }
                if (composite == "1DAxis")
                    return new Vector2(Part("Positive") - Part("Negative"), 0f);
                return new Vector2(Part("Right") - Part("Left"), Part("Up") - Part("Down")).normalized;
            }

            private float Part(string name)
            {
                float value = 0f;
                foreach (var part in parts)
                    if (string.Equals(part.Key, name, StringComparison.OrdinalIgnoreCase))
                        value = Mathf.Max(value, InputSystem.ReadControl(part.Value).magnitude);
                return value;
            }

            // Below 0.125 reads as 0, above 0.925 as full, rescaled in between.
            private static float AxisDeadzone(float value)
            {
                float magnitude = Mathf.Abs(value);
                if (magnitude < 0.125f)
                    return 0f;
                return Mathf.Sign(value) * Mathf.Min(1f, (magnitude - 0.125f) / 0.8f);
            }
        }

        internal readonly List<Binding> bindings = new List<Binding>();
        private readonly InputActionType m_Type;
        private bool m_Enabled;
        private bool m_Pressed;
        private Vector2 m_Value;
        private int m_PressedUpdate = -1;

        public event Action<CallbackContext> performed;

        // Interactions and processors on the action itself are not modelled; the game passes none.
        public InputAction(string name = null, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Type = type;
            if (binding != null)
                bindings.Add(new Binding { path = binding });
        }

        public void Enable()
        {
            if (m_Enabled)
                return;
            m_Enabled = true;
            // A button already held counts as pressed without a press this frame; a held value
            // control performs the action at the next update.
            m_Pressed = m_Type == InputActionType.Button && Read(out _) >= ButtonControl.PressPoint;
            m_Value = Vector2.zero;
            InputSystem.enabledActions.Add(this);
        }

        public void Disable()
        {
            if (!m_Enabled)
                return;
            m_Enabled = false;
            m_Pressed = false;
            InputSystem.enabledActions.Remove(this);
        }

        public void Dispose()
        {
            Disable();
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!m_Enabled)
                return default;
            Read(out Vector2 value);
            return typeof(TValue) == typeof(Vector2) ? (TValue)(object)value : (TValue)(object)value.x;
        }

        public bool IsPressed()
        {
            return m_Enabled && m_Pressed;
        }

        public bool WasPressedThisFrame()
        {
            return m_Enabled && m_PressedUpdate == InputSystem.updateCount;
        }

        // The most actuated binding gives the action's value; returns that actuation.
        private float Read(out Vector2 value)
        {
            float actuation = 0f;
            value = Vector2.zero;
            foreach (var binding in bindings)
            {
                Vector2 candidate = binding.Read();
                if (candidate.magnitude > actuation)
                {
                    actuation = candidate.magnitude;
                    value = candidate;
                }
            }
            return actuation;
        }

        internal void Evaluate()
        {
            if (!m_Enabled)
                return;
            float actuation = Read(out Vector2 value);
            bool wasPressed = m_Pressed;
            bool changed = value != m_Value;
            m_Pressed = actuation >= ButtonControl.PressPoint;
            m_Value = value;
            if (m_Pressed && !wasPressed)
                m_PressedUpdate = InputSystem.updateCount;

            // A button performs on its press; a value action performs on each change while actuated.
            bool perform = m_Type == InputActionType.Button ? m_Pressed && !wasPressed : actuation > 0f && changed;
            if (perform)
                performed?.Invoke(default);
        }
    }
}
