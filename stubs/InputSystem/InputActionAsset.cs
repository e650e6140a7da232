// Stand-in for Unity's Input System package: action maps, the actions asset and action references.
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public sealed class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();

        public void Enable()
        {
            foreach (var action in actions)
                action.Enable();
        }

        public void Disable()
        {
            foreach (var action in actions)
                action.Disable();
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();

        public void Disable()
        {
            foreach (var map in maps)
                map.Disable();
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }

        public static InputActionReference Create(InputAction action)
        {
            var reference = CreateInstance<InputActionReference>();
            reference.action = action;
            return reference;
        }
    }
}
