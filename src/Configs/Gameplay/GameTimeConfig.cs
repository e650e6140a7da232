/*
 * Sets the start date and time of the in-game calendar and how fast game time runs against real
 * time. CreateStartDateTime combines the separate fields into a DateTime and raises an error
 * naming this asset when they don't form a valid date.
 */
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Configs.Gameplay
{
    [CreateAssetMenu(fileName = "GameTimeConfig", menuName = "Configs/Gameplay/Game Time")]
    public sealed class GameTimeConfig : ScriptableObject
    {
        [Header("Начальная дата")]
        [SerializeField, Range(1, 9999)] private int _year = 2036;
        [SerializeField, Range(1, 12)] private int _month = 11;
        [SerializeField, Range(1, 31)] private int _day = 10;

        [Header("Начальное время")]
        [SerializeField, Range(0, 23)] private int _hour = 8;
        [SerializeField, Range(0, 59)] private int _minute;

        [Header("Скорость времени")]
        [SerializeField, Min(0.01f), Tooltip("Сколько игровых секунд проходит за реальную секунду")]
        private float _gameSecondsPerRealSecond = 60f;

        /// <summary>
        /// At the default of 60, one real second advances the clock by one game minute.
        /// </summary>
        public double GameSecondsPerRealSecond => _gameSecondsPerRealSecond;

        public DateTime CreateStartDateTime()
        {
            try
            {
                // Each Range attribute checks only its own field, so a day can still exceed the
                // month's length, for example November 31. The DateTime constructor rejects that
                // here, and the catch turns it into an InvalidOperationException.
                return new DateTime(_year, _month, _day, _hour, _minute, 0, DateTimeKind.Unspecified);
            }
            catch (ArgumentOutOfRangeException exception)
            {
                throw new InvalidOperationException($"В конфиге {name} указана некорректная дата.", exception);
            }
        }
    }
}
