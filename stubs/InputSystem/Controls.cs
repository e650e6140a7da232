// Stand-in for Unity's Input System package: the device controls that the game reads directly.
namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        /// <summary>
        /// Fixed at 0.5, while Unity takes the press point from the control or from the input
        /// settings (default 0.5).
        /// </summary>
        internal const float PressPoint = 0.5f;

        private readonly InputDevice m_Device;
        private readonly string m_Name;

        internal ButtonControl(InputDevice device, string name)
        {
            m_Device = device;
            m_Name = name;
        }

        public bool wasPressedThisFrame =>
            m_Device.ReadFloat(m_Name) >= PressPoint && m_Device.ReadFloat(m_Name, true) < PressPoint;
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(InputDevice device, string name) : base(device, name)
        {
        }
    }

    public class Vector2Control
    {
        private readonly InputDevice m_Device;
        private readonly string m_Name;

        internal Vector2Control(InputDevice device, string name)
        {
            m_Device = device;
            m_Name = name;
        }

        public Vector2 ReadValue()
        {
            return m_Device.ReadVector(m_Name);
        }
    }
}
