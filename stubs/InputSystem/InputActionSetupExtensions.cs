// Stand-in for Unity's Input System package: building maps, actions and bindings from code.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public struct BindingSyntax
        {
            private readonly InputAction.Binding m_Binding;

            internal BindingSyntax(InputAction.Binding binding)
            {
                m_Binding = binding;
            }

            public BindingSyntax WithProcessor(string processor)
            {
                if (processor != "axisDeadzone")
                    throw new NotSupportedException("Processor not modelled by the stand-in: " + processor);
                m_Binding.axisDeadzone = true;
                return this;
            }
        }

        public struct CompositeSyntax
        {
            private readonly InputAction.Binding m_Binding;

            internal CompositeSyntax(InputAction.Binding binding)
            {
                m_Binding = binding;
            }

            public CompositeSyntax With(string name, string binding)
            {
                m_Binding.parts.Add(new KeyValuePair<string, string>(name, binding));
                return this;
            }
        }

        /// <summary>
        /// The name is dropped, so a repeated name is accepted, while Unity keeps the map's name
        /// and throws on a name the asset already has.
        /// </summary>
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            var map = new InputActionMap();
            asset.maps.Add(map);
            return map;
        }

        /// <summary>
        /// The action's name is dropped too, while Unity names the action and throws on a name
        /// already in the map.
        /// </summary>
        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null)
        {
            var action = new InputAction(name, type, binding);
            map.actions.Add(action);
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path)
        {
            var binding = new InputAction.Binding { path = path };
            action.bindings.Add(binding);
            return new BindingSyntax(binding);
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite)
        {
            if (composite != "1DAxis" && composite != "2DVector")
                throw new NotSupportedException("Composite not modelled by the stand-in: " + composite);
            var binding = new InputAction.Binding { composite = composite };
            action.bindings.Add(binding);
            return new CompositeSyntax(binding);
        }
    }
}
