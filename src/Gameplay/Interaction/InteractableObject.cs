/*
 * Concrete interactable set up in the inspector, with a fixed prompt text and an optional
 * interaction point that falls back to the object's own transform.
 */
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction
{
    public class InteractableObject : Interactable
    {
        [SerializeField] private string _interactionText = "Взаимодействовать";
        [SerializeField] private Transform _interactionPoint;

        public override Transform InteractionPoint =>
            _interactionPoint != null ? _interactionPoint : transform;

        protected override string GetInteractionText() => _interactionText;
    }
}
