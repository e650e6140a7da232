/*
 * Tunes interaction detection and the interaction prompt. The default mask of ~0 sets every bit,
 * so objects on all layers are detected unless the mask is narrowed.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(menuName = "Configs/Gameplay/Interaction",
        fileName = "InteractionConfig")]
    public sealed class InteractionConfig : ScriptableObject
    {
        [Min(0.1f)]
        public float Radius = 2.5f;
        public LayerMask DetectionMask = ~0;
        [Min(0f)]
        public float PromptHeight = 0.5f;
        [Min(0.1f)]
        public float DialogueCloseDistance = 4f;
    }
}
