/*
 * Counts how long the hero stays in a dangerous day period and reports when that time reaches a
 * limit. Each Apply adds the frame's seconds to the total. A Safe period resets everything, and
 * the elapsed time restarts from zero when danger begins or its cause changes.
 */
using _Project.Develop.Runtime.Gameplay.GameTime;

using System;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class DangerExposure
    {
        public bool IsInDanger { get; private set; }
        public DangerCause Cause { get; private set; }
        public double ElapsedSeconds { get; private set; }
        public double LimitSeconds { get; private set; }
        public double RemainingSeconds => Math.Max(0d, LimitSeconds - ElapsedSeconds);
        /// <summary>
        /// For example, with a limit of 10 and elapsed time of 10, this becomes true.
        /// </summary>
        public bool IsLethal => IsInDanger && ElapsedSeconds >= LimitSeconds;

        public void Apply(DayPeriod period, DangerCause cause, double limitSeconds, double seconds)
        {
            if (period == DayPeriod.Safe)
            {
                Reset();
                return;
            }

            // With the same cause the total keeps growing even if the limit passed in changes
            // between calls.
            if (!IsInDanger || Cause != cause)
                ElapsedSeconds = 0d;

            IsInDanger = true;
            Cause = cause;
            // The floor of 0.01 means a limit of zero or below turns lethal after a short tick.
            // For example, limit 0 and seconds 0.02 give lethal.
            LimitSeconds = Math.Max(0.01d, limitSeconds);
            ElapsedSeconds += seconds;
        }

        public void Reset()
        {
            IsInDanger = false;
            ElapsedSeconds = 0d;
            LimitSeconds = 0d;
        }
    }
}
