/*
 * Describes the day as a list of start points, each with its hour and minute, whether the period
 * is safe or dangerous, which danger applies, how long the hero survives it, and whether the
 * ground is warm. DayScheduleConfig keeps these in a serialized array and exposes it read-only.
 * The array defaults to two entries, a safe period from 6:00 and a dangerous one from 18:00, both
 * cold with 30 minutes of survival.
 */
using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.Gameplay.GameTime;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [Serializable]
    public struct DayPeriodDefinition
    {
        [SerializeField, Range(0, 23)] private int _hour;
        [SerializeField, Range(0, 59)] private int _minute;
        [SerializeField] private DayPeriod _period;
        [SerializeField] private DangerCause _dangerCause;
        /// <summary>
        /// Stored in game minutes. SurvivalGameSeconds clamps the value to at least 0.01 before
        /// multiplying by 60, so 30 becomes 1800 seconds and a zero passed to the constructor
        /// becomes 0.6.
        /// </summary>
        [SerializeField, Min(0.01f), Tooltip("Игровые минуты до смерти при непрерывном воздействии опасности")]
        private float _survivalGameMinutes;
        [SerializeField, Tooltip("Грунт ещё тёплый: лунную пыль можно собирать про запас")]
        private bool _groundIsWarm;

        public int Hour => _hour;
        public int Minute => _minute;
        /// <summary>
        /// Minutes since midnight; for example, 18:00 gives 18 * 60 + 0 = 1080.
        /// </summary>
        public int MinuteOfDay => _hour * 60 + _minute;
        public DayPeriod Period => _period;
        public DangerCause DangerCause => _dangerCause;
        /// <summary>
        /// Игровые секунды до смерти при непрерывном воздействии опасности.
        /// </summary>
        public double SurvivalGameSeconds => Math.Max(0.01, _survivalGameMinutes) * 60d;
        public bool GroundIsWarm => _groundIsWarm;

        /// <summary>
        /// Lets code and field initializers build entries; by default the danger is cold, survival
        /// is 30 game minutes and the ground is not warm.
        /// </summary>
        public DayPeriodDefinition(int hour, int minute, DayPeriod period, DangerCause dangerCause = DangerCause.Cold,
            float survivalGameMinutes = 30f, bool groundIsWarm = false)
        { _hour = hour; _minute = minute; _period = period; _dangerCause = dangerCause; _survivalGameMinutes = survivalGameMinutes; _groundIsWarm = groundIsWarm; }
    }

    [CreateAssetMenu(fileName = "DayScheduleConfig", menuName = "Configs/Gameplay/Day Schedule")]
    public sealed class DayScheduleConfig : ScriptableObject
    {
        public IReadOnlyList<DayPeriodDefinition> Periods => _periods;

        [Tooltip("Время начала каждого периода")]
        [SerializeField] private DayPeriodDefinition[] _periods =
        {
            new DayPeriodDefinition(6, 0, DayPeriod.Safe, DangerCause.Cold, 30f),
            new DayPeriodDefinition(18, 0, DayPeriod.Dangerous, DangerCause.Cold, 30f)
        };
    }
}
