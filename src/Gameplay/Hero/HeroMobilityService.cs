/*
 * Scales hero speed and jump height by how much food is carried. The load is food divided by
 * max(1, maximum food), clamped to 0–1, and counts only while the bag is on the hero; otherwise
 * the without-food values apply.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Resources;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroMobilityService
    {
        private readonly HeroMobilityConfig _config;
        private readonly HeroResources _resources;
        private readonly HeroBag _bag;

        public HeroMobilityService(HeroMobilityConfig config, HeroResources resources,
            HeroBag bag)
        {
            _config = config;
            _resources = resources;
            _bag = bag;
        }

        private float FoodLoad
        {
            get
            {
                if (!_bag.IsOnHero)
                {
                    return 0f;
                }
                return Mathf.Clamp01((float)_resources.Food.Value
                    / Mathf.Max(1, _resources.MaximumFood));
            }
        }

        /// <summary>
        /// With 50 of 100 food and speed factors of 1.0 without food and 0.6 when full, the
        /// multiplier is 0.8.
        /// </summary>
        public float SpeedMultiplier
            => Mathf.Lerp(_config.SpeedFactorWithoutFood, _config.SpeedFactorWithFullFood, FoodLoad);

        public float JumpHeight
            => Mathf.Lerp(_config.JumpHeightWithoutFood, _config.JumpHeightWithFullFood, FoodLoad);
    }
}
