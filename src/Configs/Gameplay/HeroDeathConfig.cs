/*
 * Holds the death-screen image for each cause (cold, heat and suffocation) and the real-time delay
 * before that popup appears.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(fileName = "HeroDeathConfig", menuName = "Configs/Gameplay/Hero Death")]
    public sealed class HeroDeathConfig : ScriptableObject
    {
        public Sprite ColdImage;
        public Sprite HeatImage;
        public Sprite SuffocationImage;
        [Min(0f)] public float PopupDelayRealSeconds = 1.5f;
    }
}
