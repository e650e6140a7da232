/*
 * Maps game-clock times to day periods from a schedule of start minutes and raises PeriodChanged
 * as game time crosses period boundaries. The constructor checks the schedule, sorts it by minute
 * of day and takes the current period from the clock. Initialize takes it again and subscribes to
 * GameTimeService.Advanced; Dispose unsubscribes only if Initialize ran. Lookups wrap around
 * midnight, so a time before the first start belongs to the last period of the previous day.
 * VisitSegments splits an interval at each boundary so callers can handle time period by period,
 * and the Find methods look into the next day when today's start has passed.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Infrastructure.DI;
using System;
using System.Collections.Generic;

namespace _Project.Develop.Runtime.Gameplay.GameTime
{
    public sealed class DayScheduleService : IInitializable, IDisposable
    {
        private readonly GameTimeService _gameTime;
        private readonly DayPeriodDefinition[] _periods;
        /// <summary>
        /// End of the interval already scanned for boundaries; OnTimeAdvanced handles only starts
        /// after this moment, so a start exactly at it is not applied twice.
        /// </summary>
        private DateTime _lastProcessedTime;
        private bool _initialized;
        private bool _disposed;

        public DayPeriod CurrentPeriod { get; private set; }
        public DayPeriodDefinition CurrentDefinition { get; private set; }
        public bool IsSafe => CurrentPeriod == DayPeriod.Safe;
        public event Action<DayPeriod, DateTime> PeriodChanged;

        public DayScheduleService(
            GameTimeService gameTime,
            IReadOnlyList<DayPeriodDefinition> periods)
        {
            _gameTime = gameTime ?? throw new ArgumentNullException(nameof(gameTime));
            if (periods == null || periods.Count == 0)
            {
                throw new ArgumentException(
                    "Расписание должно содержать хотя бы один период.", nameof(periods));
            }
            _periods = new DayPeriodDefinition[periods.Count];
            for (int index = 0; index < periods.Count; index++)
            {
                var period = periods[index];
                // Hours 0–23 and minutes 0–59 keep every start inside one day, and values outside
                // the DayPeriod enum are rejected.
                if (period.Hour is < 0 or > 23 || period.Minute is < 0 or > 59
                    || !Enum.IsDefined(typeof(DayPeriod), period.Period))
                {
                    throw new ArgumentException(
                        $"Некорректная запись расписания: {index}.", nameof(periods));
                }
                _periods[index] = period;
            }
            // The order matters: GetDefinitionAt stops at the first start later than the given
            // minute, and the duplicate check below compares only neighbours.
            Array.Sort(_periods, (first, second) => first.MinuteOfDay.CompareTo(second.MinuteOfDay));
            for (int index = 1; index < _periods.Length; index++)
            {
                if (_periods[index - 1].MinuteOfDay == _periods[index].MinuteOfDay)
                {
                    throw new ArgumentException("Два периода не могут начинаться одновременно.",
                        nameof(periods));
                }
            }
            // Sets up the state so CurrentPeriod is valid before Initialize; Initialize repeats
            // this in case the clock moved in between.
            _lastProcessedTime = _gameTime.Current.DateTime;
            CurrentPeriod = GetPeriodAt(_lastProcessedTime);
            CurrentDefinition = GetDefinitionAt(_lastProcessedTime);
        }
        public void Initialize()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(DayScheduleService));
            }
            // A second call returns here, so the Advanced handler is never subscribed twice.
            if (_initialized)
            {
                return;
            }
            _lastProcessedTime = _gameTime.Current.DateTime;
            CurrentPeriod = GetPeriodAt(_lastProcessedTime);
            CurrentDefinition = GetDefinitionAt(_lastProcessedTime);
            _gameTime.Advanced += OnTimeAdvanced;
            _initialized = true;
        }
        public DayPeriod GetPeriodAt(DateTime dateTime)
            => GetDefinitionAt(dateTime).Period;
        /// <summary>
        /// Returns the earliest Safe start strictly after from, or null if no period is Safe; e.g.
        /// with Safe at 06:00 and from at 07:00 the result is 06:00 the next day.
        /// </summary>
        public DateTime? FindNextSafeStart(DateTime from)
        {
            DateTime? result = null;
            foreach (var period in _periods)
            {
                if (period.Period != DayPeriod.Safe)
                {
                    continue;
                }
                DateTime start = from.Date.AddMinutes(period.MinuteOfDay);
                if (start <= from)
                {
                    start = start.AddDays(1);
                }
                if (result == null || start < result.Value)
                {
                    result = start;
                }
            }
            return result;
        }

        /// <summary>
        /// Same search as FindNextSafeStart, for Dangerous starts.
        /// </summary>
        public DateTime? FindNextDangerStart(DateTime from)
        {
            DateTime? result = null;
            foreach (var period in _periods)
            {
                if (period.Period != DayPeriod.Dangerous)
                {
                    continue;
                }
                DateTime start = from.Date.AddMinutes(period.MinuteOfDay);
                if (start <= from)
                {
                    start = start.AddDays(1);
                }
                if (result == null || start < result.Value)
                {
                    result = start;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the last sorted start not later than the time of day. Seeding with the final entry
        /// covers times before the first start: with Safe at 06:00 and Dangerous at 20:00, 03:00
        /// gives Dangerous, 10:00 gives Safe and 21:00 gives Dangerous.
        /// </summary>
        public DayPeriodDefinition GetDefinitionAt(DateTime dateTime)
        {
            double currentMinute = dateTime.TimeOfDay.TotalMinutes;
            DayPeriodDefinition current = _periods[^1];
            foreach (var definition in _periods)
            {
                if (currentMinute < definition.MinuteOfDay)
                {
                    break;
                }
                current = definition;
            }
            return current;
        }

        /// <summary>
        /// Calls visitor once for each stretch of [from, until) that lies in a single period,
        /// passing that period's definition and the stretch length in seconds; a false return stops
        /// the walk, and from &gt;= until visits nothing.
        /// </summary>
        public void VisitSegments(DateTime from, DateTime until,
            Func<DayPeriodDefinition, double, bool> visitor)
        {
            for (DateTime segmentStart = from; segmentStart < until;)
            {
                // Each segment ends at the earliest start after segmentStart, capped at until;
                // with starts at 06:00 and 20:00, from 19:00 to 21:00 gives 19:00–20:00 (3600 s)
                // and 20:00–21:00.
                DateTime segmentEnd = until;
                foreach (var definition in _periods)
                {
                    DateTime change = segmentStart.Date
                        .AddMinutes(definition.MinuteOfDay);
                    if (change <= segmentStart)
                    {
                        // On until's date, tomorrow's start would fall past until, which already
                        // caps the segment, so it is skipped.
                        if (segmentStart.Date == until.Date)
                        {
                            continue;
                        }
                        change = change.AddDays(1);
                    }
                    if (change < segmentEnd)
                    {
                        segmentEnd = change;
                    }
                }
                if (!visitor(GetDefinitionAt(segmentStart),
                    (segmentEnd - segmentStart).TotalSeconds))
                {
                    return;
                }
                // segmentEnd is always later than segmentStart, so the loop always moves forward.
                segmentStart = segmentEnd;
            }
        }

        /// <summary>
        /// Walks each calendar day from from's date to until's date and applies every start in
        /// (from, until] in schedule order, so a jump over several days replays each boundary.
        /// CurrentDefinition follows every boundary, but the event fires only when the period or
        /// its danger cause differs.
        /// </summary>
        private void OnTimeAdvanced(GameTimeSnapshot snapshot, double elapsedGameSeconds)
        {
            DateTime from = _lastProcessedTime;
            DateTime until = snapshot.DateTime;
            // Stored first so the next advance starts where this one ended.
            _lastProcessedTime = until;
            for (DateTime day = from.Date;; day = day.AddDays(1))
            {
                foreach (var period in _periods)
                {
                    DateTime changeTime = day.AddMinutes(period.MinuteOfDay);
                    if (changeTime <= from || changeTime > until)
                    {
                        continue;
                    }
                    bool changed = CurrentPeriod != period.Period
                        || CurrentDefinition.DangerCause != period.DangerCause;
                    CurrentPeriod = period.Period;
                    CurrentDefinition = period;
                    if (changed)
                    {
                        // Passes the boundary moment, which can be earlier than the snapshot time.
                        PeriodChanged?.Invoke(CurrentPeriod, changeTime);
                    }
                }
                if (day == until.Date)
                {
                    break;
                }
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_initialized)
            {
                _gameTime.Advanced -= OnTimeAdvanced;
            }
            // Drops all subscribers so the disposed service holds no references to them.
            PeriodChanged = null;
        }
    }
}
