/*
 * Tracks the hero's food count and the energy, oxygen and warm-dust meters. After Initialize,
 * oxygen drains as game time passes and pickups refill food or oxygen. Dispose detaches these
 * handlers, and repeated calls to either method do nothing. Oxygen is not drained until the
 * inventory reports HasAll. TryRest spends food and possibly warm dust to turn energy into oxygen.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Hero.Resources;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Foundation.Reactive;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Resources
{
    public sealed class HeroResources : IInitializable, IDisposable
    {
        private readonly HeroSurvivalConfig _config;
        private readonly GameTimeService _gameTime;
        private readonly HeroInventory _inventory;
        private readonly ReactiveVariable<int> _food;

        private bool _initialized;

        public IReadOnlyVariable<int> Food => _food;
        public Resource Energy { get; }
        public Resource Oxygen { get; }
        public Resource WarmDust { get; }
        public int MaximumFood => _config.MaximumFood;
        public bool IsIntroProtected => !_inventory.HasAll;

        /// <summary>
        /// For example, with maximum 100 and threshold 0.25, oxygen is critical from 25 down to
        /// just above 0.
        /// </summary>
        public bool IsOxygenCritical => !IsIntroProtected
            && Oxygen.Current.Value > 0f
            && Oxygen.Current.Value <= Oxygen.Maximum * Mathf.Clamp01(_config.LowOxygenThreshold);

        /// <summary>
        /// Rises from 0 at the threshold to 1 at empty. For example, maximum 100, threshold 0.25
        /// and current 10 give 1 - 10/25 = 0.6. The 0.001 floor avoids dividing by zero when the
        /// threshold is 0.
        /// </summary>
        public float SuffocationSeverity => IsIntroProtected
            ? 0f
            : 1f - Mathf.Clamp01(Oxygen.Current.Value / Mathf.Max(0.001f, Oxygen.Maximum * Mathf.Clamp01(_config.LowOxygenThreshold)));

        public event Action<int, bool> Rested;

        public HeroResources(HeroSurvivalConfig config, GameTimeService gameTime, HeroInventory inventory)
        {
            _config = config;
            _gameTime = gameTime;
            _inventory = inventory;

            _food = new ReactiveVariable<int>(Mathf.Max(0, config.InitialFood));
            Energy = new Resource(config.MaximumEnergy, config.InitialEnergy);
            Oxygen = new Resource(config.MaximumOxygen, config.InitialOxygen);
            WarmDust = new Resource(config.MaximumWarmDust, config.InitialWarmDust);
        }

        public void Initialize()
        {
            if (_initialized)
                return;

            _gameTime.TimePassed += OnTimePassed;
            _inventory.Collected += OnItemCollected;
            _initialized = true;
        }

        public bool TryRest(bool isCold)
        {
            if (_food.Value <= 0)
                return false;

            var foodCost = 1;
            var usedWarmDust = false;

            if (isCold)
            {
                // The 0.01 tolerance absorbs float error. Without enough dust, the food cost
                // becomes the cold multiplier, with a minimum of 1.
                if (WarmDust.Current.Value >= _config.WarmDustPerColdRest - 0.01f)
                {
                    WarmDust.Spend(Mathf.Min(_config.WarmDustPerColdRest, WarmDust.Current.Value));
                    usedWarmDust = true;
                }
                else
                {
                    foodCost = Mathf.Max(1, _config.ColdRestFoodMultiplier);
                }
            }

            // Recovery is limited by both energy and missing oxygen. For example, energy 30 with
            // oxygen at 80 of 100 recovers 20 and leaves 10 energy.
            var missingOxygen = Oxygen.Maximum - Oxygen.Current.Value;
            var oxygenRecovered = Mathf.Min(Energy.Current.Value, missingOxygen);
            // Capping the cost by the food left keeps food from going below zero.
            var appliedFoodCost = Mathf.Min(foodCost, _food.Value);

            _food.Value -= appliedFoodCost;
            Energy.Spend(oxygenRecovered);
            Oxygen.Restore(oxygenRecovered);
            Rested?.Invoke(appliedFoodCost, usedWarmDust);
            return true;
        }

        private void OnItemCollected(HeroItem item)
        {
            if (item == HeroItem.Food)
                _food.Value = Mathf.Min(_config.MaximumFood, _food.Value + _config.FoodPickup);
            else if (item == HeroItem.Oxygen)
                Oxygen.Restore(_config.OxygenPickup);
        }

        private void OnTimePassed(double gameSeconds, TimeAdvanceReason reason)
        {
            // Tent rest burns no oxygen. Otherwise 1800 game seconds at 10 per hour spends 5.
            if (reason == TimeAdvanceReason.TentRest || IsIntroProtected) return;

            var consumption = gameSeconds / 3600d * _config.OxygenPerHour;
            // The value is clamped before the float cast so that a huge double does not become
            // infinity.
            SpendOxygen((float)Math.Min(consumption, float.MaxValue));
        }

        public void SpendOxygen(float amount)
        {
            if (IsIntroProtected || amount <= 0f) return;

            var current = Oxygen.Current.Value;
            var lowOxygenThreshold = Oxygen.Maximum * Mathf.Clamp01(_config.LowOxygenThreshold);
            // Oxygen above the threshold is spent at full rate, and the rest is scaled by the
            // multiplier clamped to 0.01..1. For example, current 30, threshold 25, amount 10 and
            // multiplier 0.5 give 5 + 2.5 = 7.5 spent.
            var normalCost = Mathf.Min(amount, Mathf.Max(0f, current - lowOxygenThreshold));
            var criticalCost = (amount - normalCost) * Mathf.Clamp(_config.LowOxygenConsumptionMultiplier, 0.01f, 1f);
            Oxygen.Spend(Mathf.Min(current, normalCost + criticalCost));
        }

        public void Dispose()
        {
            if (!_initialized)
                return;

            _gameTime.TimePassed -= OnTimePassed;
            _inventory.Collected -= OnItemCollected;
            _initialized = false;
        }
    }
}
