// Stand-in for Unity's Input System package: the devices the host drives and the once-a-frame input update.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        private static InputDevice[] s_Devices;
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal static int updateCount;

        // Creates the devices and joins the frame on first use, and again after a reset.
        internal static void EnsureHooked()
        {
            if (s_Devices != null)
                return;
            s_Devices = new InputDevice[] { new Keyboard(), new Mouse(), new Gamepad() };
            Engine.EarlyUpdate += Update;
            Engine.Resetting += Reset;
        }

        private static void Reset()
        {
            Engine.EarlyUpdate -= Update;
            Engine.Resetting -= Reset;
            s_Devices = null;
            enabledActions.Clear();
        }

        // The controls set since the last frame take effect, then the enabled actions see the change.
        private static void Update()
        {
            updateCount++;
            foreach (var device in s_Devices)
                device.Roll();
            foreach (var action in enabledActions.ToArray())
                action.Evaluate();
        }

        internal static InputDevice Device(string layout)
        {
            EnsureHooked();
            foreach (var device in s_Devices)
                if (string.Equals(device.GetType().Name, layout, StringComparison.OrdinalIgnoreCase))
                    return device;
            return null;
        }

        // "<Keyboard>/space" -> the keyboard and "space".
        private static InputDevice Find(string path, out string control)
        {
            int close = path.IndexOf(">/", StringComparison.Ordinal);
            control = close > 1 && path[0] == '<' ? path.Substring(close + 2) : null;
            return control == null ? null : Device(path.Substring(1, close - 1));
        }

        internal static Vector2 ReadControl(string path)
        {
            var device = Find(path, out string control);
            return device == null ? Vector2.zero : device.Read(control);
        }

        // 1 presses, 0 releases; the value counts from the next frame's input update.
        internal static void StandInSetControl(string path, float value)
        {
            var device = Find(path, out string control) ?? throw new ArgumentException("Unknown control path: " + path);
            device.Set(control, value);
        }

        internal static void StandInSetPointer(Vector2 screenPosition)
        {
            var mouse = Mouse.current;
            mouse.Set("position/x", screenPosition.x);
            mouse.Set("position/y", screenPosition.y);
        }
    }
}
