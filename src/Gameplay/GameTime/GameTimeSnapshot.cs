/*
 * An immutable pair of a game date-time and the elapsed game seconds. DayProgress is the fraction
 * of the day that has passed, in [0, 1), so 18:00 gives 0.75.
 */
using System;

namespace _Project.Develop.Runtime.Gameplay.GameTime
{
    public readonly struct GameTimeSnapshot
    {
        public DateTime DateTime { get; }
        public double ElapsedGameSeconds { get; }
        public double DayProgress => DateTime.TimeOfDay.TotalSeconds / TimeSpan.FromDays(1).TotalSeconds;

        public GameTimeSnapshot(DateTime dateTime, double elapsedGameSeconds)
        {
            DateTime = dateTime;
            ElapsedGameSeconds = elapsedGameSeconds;
        }
    }
}
