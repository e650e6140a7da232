/*
 * Exposes what an interaction can reach on the acting character: its body transform, dialogue
 * state, resources and inventory.
 */
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Core
{
    public interface IInteractor
    {
        Transform BodyTransform { get; }
        DialogueState Dialogue { get; }
        HeroResources Resources { get; }
        HeroInventory Inventory { get; }
    }
}
