/*
 * Decides hero death by feeding elapsed game time into DangerExposure. On each TimePassed during
 * Gameplay it does one of three things. Under intro protection or during a tent rest it resets
 * exposure. With oxygen empty it kills by suffocation. Otherwise it walks the elapsed interval
 * period by period and stops at the first segment that makes exposure lethal. In a tunnel, the
 * day's hazard is swapped for cold. Once the hero is dead, later time is ignored.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Dialogue;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using System;

namespace _Project.Develop.Runtime.Gameplay.Hero
{
    public sealed class HeroLifeService : IInitializable, IDisposable
    {
        public DangerExposure Exposure { get; } = new();
        private readonly GameTimeService _time;
        private readonly DayScheduleService _schedule;
        private readonly AppStateService _app;
        private readonly DialogueState _dialogue;
        private readonly HeroResources _resources;
        private readonly HeroEnvironment _environment;
        private readonly HeroSurvivalConfig _config;

        public bool IsDead { get; private set; }

        public event System.Action Changed;

        public event System.Action<DangerCause> Died;

        public HeroLifeService(GameTimeService time, DayScheduleService schedule,
            AppStateService app, DialogueState dialogue, HeroResources resources,
            HeroEnvironment environment, HeroSurvivalConfig config)
        {
            _time = time;
            _schedule = schedule;
            _app = app;
            _dialogue = dialogue;
            _resources = resources;
            _environment = environment;
            _config = config;
        }
        public void Initialize()
        {
            if (!_resources.IsIntroProtected)
            {
                // Applies the current period with zero elapsed seconds, so exposure matches the
                // clock before any time passes.
                ApplyExposure(_schedule.GetDefinitionAt(_time.Current.DateTime), 0);
            }
            _time.TimePassed += OnTimePassed;
        }
        private void OnTimePassed(double seconds, TimeAdvanceReason reason)
        {
            if (IsDead || _app.Current != AppState.Gameplay)
            {
                return;
            }
            if (_resources.IsIntroProtected)
            {
                Exposure.Reset();
                Changed?.Invoke();
                return;
            }
            // A tent rest skips the suffocation check and only resets exposure below.
            if (reason != TimeAdvanceReason.TentRest && _resources.Oxygen.Current.Value <= 0)
            {
                Die(DangerCause.Suffocation);
                Changed?.Invoke();
                return;
            }
            if (reason == TimeAdvanceReason.TentRest)
            {
                Exposure.Reset();
            }
            else
            {
                DateTime to = _time.Current.DateTime;
                // Rebuilds the elapsed interval as [now − seconds, now], so the clock must already
                // have advanced when TimePassed fires.
                _schedule.VisitSegments(to.AddSeconds(-seconds), to, (period, duration) =>
                {
                    ApplyExposure(period, duration);
                    if (!Exposure.IsLethal)
                    {
                        return true;
                    }
                    Die(Exposure.Cause);
                    return false;
                });
                if (!IsDead)
                {
                    // VisitSegments excludes the moment `to`, so a period that starts exactly then
                    // is applied here with zero seconds.
                    ApplyExposure(_schedule.GetDefinitionAt(to), 0);
                }
            }
            Changed?.Invoke();
        }
        private void ApplyExposure(DayPeriodDefinition definition, double seconds)
        {
            if (_environment.InTunnel)
            {
                // In a tunnel the hazard is always cold. Outside heat makes the tunnel safe, and
                // any other period, even an outside Safe one, counts as dangerous cold; 30 minutes
                // with a multiplier of 1 gives 1800 s.
                bool isOutsideHeat = definition.Period == DayPeriod.Dangerous
                    && definition.DangerCause == DangerCause.Heat;
                Exposure.Apply(isOutsideHeat ? DayPeriod.Safe : DayPeriod.Dangerous,
                    DangerCause.Cold,
                    _config.TunnelColdSurvivalMinutes * 60 * _config.ExposureGraceMultiplier,
                    seconds);
                return;
            }
            Exposure.Apply(definition.Period, definition.DangerCause,
                definition.SurvivalGameSeconds * _config.ExposureGraceMultiplier, seconds);
        }
        private void Die(DangerCause cause)
        {
            IsDead = true;
            _dialogue.Close();
            // Closes the dialogue and switches state before Died fires, so listeners already see
            // the Dead state.
            _app.SetState(AppState.Dead);
            Died?.Invoke(cause);
        }
        public void Dispose()
        {
            _time.TimePassed -= OnTimePassed;
            // Clears subscribers so the service holds no references after disposal.
            Changed = null;
            Died = null;
        }
    }
}
