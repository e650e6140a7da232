/*
 * Keeps a game clock counted from a start date. Normally Advance turns real seconds into game
 * seconds using a fixed rate times the speed multiplier. StartFastForward sets an end point in
 * elapsed game seconds and a faster rate. Until that point is reached, Advance uses that rate and
 * the given reason, and it ends by itself without a stop call. Each advance replaces Current and
 * then raises TimePassed and Advanced.
 */
using System;

namespace _Project.Develop.Runtime.Gameplay.GameTime
{
    public partial class GameTimeService
    {
        private readonly DateTime _startDateTime;
        private readonly double _gameSecondsPerRealSecond;
        private double _elapsedGameSeconds;
        private double _speedMultiplier = 1d;
        /// <summary>
        /// Both this and the elapsed time start at 0, so there is no fast-forward until
        /// StartFastForward sets a later end.
        /// </summary>
        private double _fastForwardEnd;
        private double _fastForwardRate;
        private TimeAdvanceReason _fastForwardReason;

        public event Action<double, TimeAdvanceReason> TimePassed;

        public GameTimeSnapshot Current { get; private set; }
        public double SpeedMultiplier => _speedMultiplier;
        public bool IsFastForwarding => _elapsedGameSeconds < _fastForwardEnd;

        public GameTimeService(DateTime startDateTime, double gameSecondsPerRealSecond)
        {
            if (!IsFinite(gameSecondsPerRealSecond) || gameSecondsPerRealSecond <= 0d)
                throw new ArgumentOutOfRangeException(nameof(gameSecondsPerRealSecond));

            // The start date is marked Unspecified, so snapshots carry no local or UTC meaning.
            _startDateTime = DateTime.SpecifyKind(startDateTime, DateTimeKind.Unspecified);
            _gameSecondsPerRealSecond = gameSecondsPerRealSecond;
            Current = new GameTimeSnapshot(_startDateTime, 0d);
        }

        public event Action<GameTimeSnapshot, double> Advanced;

        public void Advance(double realDeltaSeconds)
        {
            if (!IsFinite(realDeltaSeconds) || realDeltaSeconds < 0d)
                throw new ArgumentOutOfRangeException(nameof(realDeltaSeconds));

            if (IsFastForwarding)
            {
                // The step is capped at the end point, so it never goes past it. At 3600 per real
                // second with 1000 left, a 0.5 s step gives 1800, which is capped to 1000, and
                // fast-forward is over. The speed multiplier is not applied here.
                var seconds = Math.Min(_fastForwardRate * realDeltaSeconds, _fastForwardEnd - _elapsedGameSeconds);
                AdvanceGameSeconds(seconds, _fastForwardReason);
                return;
            }

            var gameSeconds = realDeltaSeconds * _gameSecondsPerRealSecond * _speedMultiplier;
            AdvanceGameSeconds(gameSeconds, TimeAdvanceReason.Normal);
        }

        /// <summary>
        /// Game seconds left until the target date, or 0 if it has already passed.
        /// </summary>
        public double SecondsUntil(DateTime target) => Math.Max(0d,
            (target - _startDateTime).TotalSeconds - _elapsedGameSeconds);

        public void StartFastForward(double gameSeconds, double realSeconds, TimeAdvanceReason reason)
        {
            // Zero is allowed: the end point then equals the elapsed time, so no fast-forward
            // starts.
            if (!IsFinite(gameSeconds) || gameSeconds < 0d) throw new ArgumentOutOfRangeException(nameof(gameSeconds));
            if (!IsFinite(realSeconds) || realSeconds <= 0d) throw new ArgumentOutOfRangeException(nameof(realSeconds));
            if (IsFastForwarding) throw new InvalidOperationException("Time is already fast-forwarding.");
            _fastForwardEnd = _elapsedGameSeconds + gameSeconds;
            // The rate is never slower than normal play. For example, 3600 game seconds over 2
            // real seconds gives 1800 per second, unless the normal rate times the multiplier is
            // already higher.
            _fastForwardRate = Math.Max(gameSeconds / realSeconds, _gameSecondsPerRealSecond * _speedMultiplier);
            _fastForwardReason = reason;
        }

        public void SetSpeedMultiplier(double multiplier)
        {
            if (!IsFinite(multiplier) || multiplier <= 0d) throw new ArgumentOutOfRangeException(nameof(multiplier));
            // This does not change the rate of a fast-forward already running, because that rate
            // was fixed when it started.
            _speedMultiplier = multiplier;
        }

        public void ResetSpeedMultiplier() => _speedMultiplier = 1d;

        /// <summary>
        /// Current already holds the new time when TimePassed and then Advanced are raised, so
        /// handlers can read the interval as (Current − seconds, Current].
        /// </summary>
        private void AdvanceGameSeconds(double seconds, TimeAdvanceReason reason)
        {
            // A zero step still adds nothing but raises both events.
            _elapsedGameSeconds += seconds;
            Current = new GameTimeSnapshot(_startDateTime.AddSeconds(_elapsedGameSeconds), _elapsedGameSeconds);
            TimePassed?.Invoke(seconds, reason);
            Advanced?.Invoke(Current, seconds);
        }

        private static bool IsFinite(double value) => !double.IsNaN(value) && !double.IsInfinity(value);
    }
}
