/*
 * Holds the hero's survival tuning as one asset edited in the inspector: starting and maximum
 * food, energy, oxygen and warm dust, an intro slow-time factor, low-oxygen relief, the vignette
 * look, exposure grace, pickup amounts, cold-rest costs, the magnetic device's radius and
 * collection rates, the hard-landing penalty, the tunnel cold limit, oxygen use per hour, time
 * skips and interaction distances. It only stores values. The Min and Range attributes limit what
 * the inspector accepts, not what code may assign.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(menuName = "Configs/Gameplay/Hero Survival",
        fileName = "HeroSurvivalConfig")]
    public sealed class HeroSurvivalConfig : ScriptableObject
    {
        [Header("Начальные ресурсы")]
        [Min(0f)] public int InitialFood;
        /// <summary>
        /// Food is counted in whole units, while the other resources are fractional amounts.
        /// </summary>
        [Min(0f)] public float InitialWarmDust;

        [Min(1)] public int MaximumFood = 5;
        /// <summary>
        /// No Initial value is tied to its Maximum here. With the defaults, energy and oxygen both
        /// start full at 100.
        /// </summary>
        [Min(1f)] public float MaximumEnergy = 100f;
        [Min(0f)] public float InitialEnergy = 100f;
        [Min(1f)] public float MaximumOxygen = 100f;
        [Min(0f)] public float InitialOxygen = 100f;
        [Min(1f)] public float MaximumWarmDust = 100f;

        [Header("Безопасное начало")]
        [Range(0.01f, 1f)]
        [Tooltip("Скорость игровых суток до сбора всех четырёх стартовых предметов")]
        public float IntroTimeMultiplier = 0.2f;

        [Header("Помощь при нехватке кислорода")]
        [Range(0f, 1f)]
        [Tooltip("Доля кислорода, ниже которой расход замедляется")]
        public float LowOxygenThreshold = 0.05f;
        [Range(0.01f, 1f)]
        [Tooltip("Множитель расхода ниже порога: 0.2 — в пять раз медленнее")]
        public float LowOxygenConsumptionMultiplier = 0.2f;

        [Header("Виньетка")]
        [Range(0f, 1f)] public float TunnelVignetteIntensity = 0.9f;
        [Range(0.01f, 1f)] public float VignetteSmoothness = 0.85f;
        /// <summary>
        /// This transition time is in real seconds, unlike the game-minute fields further down.
        /// </summary>
        [Min(0.1f)]
        [Tooltip("Плавность входа и выхода из затемнения, реальные секунды")]
        public float VignetteTransitionSeconds = 2f;

        [Header("Запас времени на спасение")]
        [Min(1f)]
        [Tooltip("Множитель времени до смерти от жары и холода, включая тоннель")]
        public float ExposureGraceMultiplier = 1f;

        [Header("Находки на месте крушения")]
        [Min(0f)] public int FoodPickup = 5;
        [Min(0f)] public float OxygenPickup = 60f;

        [Header("Отдых в холод")]
        [Tooltip("Сколько тёплой пыли уходит на один отдых в холод")]
        [Min(0f)] public float WarmDustPerColdRest = 40f;
        [Tooltip("Во сколько раз больше еды тратится в холод без тёплой пыли")]
        [Min(1)] public int ColdRestFoodMultiplier = 2;

        [Header("Магнитное устройство")]
        [Min(0.1f)] public float DeviceRadius = 4f;
        [Min(0f)] public float EnergyCollectPerSecond = 8f;
        [Min(0f)] public float WarmDustCollectPerSecond = 16f;

        [Header("Жёсткое приземление")]
        [Min(0.1f)] public float HardLandingSpeed = 5f;
        [Min(0f)] public float HardLandingOxygenCost = 5f;

        [Header("Тоннель")]
        [Tooltip("Игровые минуты до смерти от холода в тоннеле вне жары")]
        [Min(0.1f)] public float TunnelColdSurvivalMinutes = 30f;

        [Header("Расход за игровой час")]
        [Min(0f)] public float OxygenPerHour = 20f;

        /// <summary>
        /// Setup, rest and packing are measured in skipped game minutes. The two fast-forward
        /// durations below give how many real seconds each skip takes to play, so by default 120
        /// minutes of rest play out in four seconds.
        /// </summary>
        [Header("Пропуск времени — игровые минуты")]
        [Min(0f)] public float SetupMinutes = 5f;
        [Min(0f)] public float RestMinutes = 120f;
        [Min(0f)] public float PackingMinutes = 5f;

        [Header("Длительность перемотки — реальные секунды")]
        [Min(0.1f)] public float TentWorkFastForwardSeconds = 1f;
        [Min(0.1f)] public float TentRestFastForwardSeconds = 4f;

        [Header("Взаимодействие")]
        [Min(0.1f)] public float InteractionDistance = 2f;
        [Min(0.1f)]
        [Tooltip("Дальше этого расстояния от палатки уйти нельзя, пока она не собрана")]
        public float TentLeashDistance = 2f;
    }
}
