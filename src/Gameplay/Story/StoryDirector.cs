/*
 * Drives tutorial hints and story monologues from gameplay events and per-frame checks. Initialize
 * subscribes to inventory, bag, dust, landing, tent, schedule, resource and interaction events,
 * and Dispose removes the same handlers. Begin starts the opening monologue, the get-up animation
 * and the controls hint. In each Gameplay frame, UpdateLogic ticks the HintService timers and then
 * re-checks the hint conditions, so an auto-hiding hint stays while its condition keeps refreshing
 * it and ends two seconds after the condition stops. Outside Gameplay nothing here ticks,
 * including the hint timers.
 */
using System;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Dust;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Interaction;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.Utilities.Controllers;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Story
{
    public sealed class StoryDirector : Controller, IInitializable, IDisposable
    {
        private const string TentHint = "tent";
        public const string ControlsHint = "controls";
        private const string LeashHint = "leash";
        private const string BagThrowHint = "bag_throw_controls";
        private const string RejectedHint = "interaction_rejected";
        /// <summary>
        /// Window of game time, 40 minutes, before danger starts, during which the tent hint is
        /// shown.
        /// </summary>
        private const double WarningGameSeconds = 2400;
        private const float ControlsHintSeconds = 2f;

        private readonly MonologueService _monologues;
        private readonly StoryConfig _config;
        private readonly HeroInventory _inventory;
        private readonly HeroResources _resources;
        private readonly HeroBag _bag;
        private readonly HeroLandingEvents _landing;
        private readonly DustCollectionState _dust;
        private readonly TentService _tents;
        private readonly DayScheduleService _schedule;
        private readonly GameTimeService _time;
        private readonly AppStateService _app;
        private readonly HintService _hints;
        private readonly HeroContext _hero;
        private readonly InteractionState _interaction;
        /// <summary>
        /// Seconds until the next ambient monologue. It counts down only while the conditions in
        /// TickAmbient allow it.
        /// </summary>
        private float _ambientTimer;
        /// <summary>
        /// Next entry of AmbientMonologues to play. Each entry plays at most once, in array order.
        /// </summary>
        private int _ambientIndex;
        private float _controlsTimer;
        private bool _controlsMovementStarted;
        private bool _bagTutorialShown;
        /// <summary>
        /// Seconds left on the bag throw hint. Zero means no countdown is running.
        /// </summary>
        private float _bagHintTimer;
        /// <summary>
        /// Start of the danger period already seen, so a repeated check for the same start stops
        /// early.
        /// </summary>
        private DateTime _warnedDanger;
        /// <summary>
        /// Set when a rest begins and cleared once fast-forwarding has ended.
        /// </summary>
        private bool _restWasRunning;
        private int _rests;

        public StoryDirector(MonologueService monologues, StoryConfig config, HeroInventory inventory,
            HeroResources resources, HeroBag bag, HeroLandingEvents landing, DustCollectionState dust,
            TentService tents, DayScheduleService schedule, GameTimeService time, AppStateService app, HintService hints,
            HeroContext hero, InteractionState interaction)
        {
            _monologues = monologues;
            _config = config;
            _inventory = inventory;
            _resources = resources;
            _bag = bag;
            _landing = landing;
            _dust = dust;
            _tents = tents;
            _schedule = schedule;
            _time = time;
            _app = app;
            _hints = hints;
            _hero = hero;
            _interaction = interaction;
        }

        public void Initialize()
        {
            _inventory.Collected += OnItemCollected;
            _bag.PickedUp += OnBagPickedUp;
            _bag.Thrown += OnBagThrown;
            _dust.SourceDepleted += OnSourceDepleted;
            _landing.HardLanded += OnHardLanded;
            _tents.RestStarted += OnRestStarted;
            _schedule.PeriodChanged += OnPeriodChanged;
            _resources.Rested += OnRested;
            _interaction.Resolved += OnInteractionResolved;
            // Started here so the first ambient monologue also waits one random interval.
            ResetAmbientTimer();
        }

        public void Begin()
        {
            _monologues.Play("wake_up");
            if (_hero.Character != null && _hero.View != null)
            {
                var character = _hero.Character;
                // The scripted motion is ended by the get-up animation's callback.
                character.BeginScriptedMotion();
                _hero.View.PlayGetUp(2.2f, 1.1f, character.EndScriptedMotion);
            }
            _controlsTimer = ControlsHintSeconds;
            _controlsMovementStarted = false;
            // Shown without auto-hide. TickControlsHint clears it two seconds after the hero first
            // really moves.
            _hints.Show(ControlsHint, "[A/D] Идти\n[Пробел] Прыжок\n[E] Подобрать", false);
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_app.Current != AppState.Gameplay) return;
            _hints.Update(deltaTime);
            TickControlsHint(deltaTime);
            if (_bagHintTimer > 0f)
            {
                _bagHintTimer -= deltaTime;
                if (_bagHintTimer <= 0f) _hints.Clear(BagThrowHint);
            }
            TickDangerWarning();
            TickRestEnd();
            TickResources();
            TickLeashHint();
            TickAmbient(deltaTime);
        }

        private void TickControlsHint(float deltaTime)
        {
            if (_controlsTimer <= 0f)
                return;
            if (!_controlsMovementStarted)
            {
                var character = _hero.Character;
                // Movement counts only with move input, no scripted motion and a horizontal speed
                // of at least 0.05, so the get-up animation does not start the countdown.
                if (character == null || character.IsScripted || !character.HasMoveInput ||
                    Mathf.Abs(character.CurrentVelocity.x) < 0.05f)
                    return;
                _controlsMovementStarted = true;
            }

            _controlsTimer -= deltaTime;
            if (_controlsTimer <= 0f) _hints.Clear(ControlsHint);
        }

        private void TickDangerWarning()
        {
            // The hint needs a carried tent that is not pitched and a safe period. Pitching the
            // tent or not having one clears the hint at once. In a dangerous period the hint is
            // simply not refreshed, and its timer ends it.
            if (!_inventory.Has(HeroItem.Tent) || _tents.HasTent || !_schedule.IsSafe)
            {
                if (_tents.HasTent || !_inventory.Has(HeroItem.Tent)) _hints.Clear(TentHint);
                return;
            }

            var now = _time.Current.DateTime;
            if (_schedule.FindNextDangerStart(now) is not { } next) return;
            // For example, with danger starting in 3000 game seconds the hint is cleared, and at
            // 2000 it is shown.
            if ((next - now).TotalSeconds > WarningGameSeconds)
            {
                _hints.Clear(TentHint);
                return;
            }

            _hints.Show(TentHint, "[F] Поставить палатку");
            if (_warnedDanger == next) return;
            _warnedDanger = next;
            _schedule.GetDefinitionAt(next.AddMinutes(1));
        }

        private void TickRestEnd()
        {
            // Waits until the fast-forward of the rest has finished before reacting.
            if (!_restWasRunning || _time.IsFastForwarding) return;
            _restWasRunning = false;
            // Play rejects a null id, so only the first rest leads to a monologue.
            _monologues.Play(_rests == 1 ? "after_first_rest" : null);
        }

        private void TickResources()
        {
            // Shown every frame while oxygen is at or below a quarter of its maximum, which keeps
            // restarting its timer.
            if (_resources.Oxygen.Current.Value <= _resources.Oxygen.Maximum * 0.25f)
                _hints.Show("low_oxygen", "Кислорода меньше четверти. Нужно искать облака и отдыхать, пока есть энергия.");
            if (_inventory.Has(HeroItem.Food) && _resources.Food.Value <= 1)
                _hints.Show("low_food", "Еды почти не осталось. Ещё один привал, и всё");
        }

        private void TickLeashHint()
        {
            if (_hero.Character != null && _tents.HasTent && _tents.IsBeyondLeash(_hero.Character.Position, _hero.Character.Facing))
                _hints.Show(LeashHint, "[Q] Сначала соберите палатку");
            else
                _hints.Clear(LeashHint);
        }

        private void TickAmbient(float deltaTime)
        {
            // The timer is not decremented while a monologue plays, items are missing or time is
            // fast-forwarding, so those stretches do not count toward the interval.
            if (_monologues.IsPlaying || !_inventory.HasAll || _time.IsFastForwarding ||
                _config.AmbientMonologues == null || _ambientIndex >= _config.AmbientMonologues.Length)
                return;
            _ambientTimer -= deltaTime;
            if (_ambientTimer > 0f) return;
            _monologues.Play(_config.AmbientMonologues[_ambientIndex++]);
            ResetAmbientTimer();
        }

        private void ResetAmbientTimer()
        {
            // Uses the float overload of Random.Range, so the result lies between the configured
            // minimum and maximum.
            _ambientTimer = UnityEngine.Random.Range(_config.AmbientIntervalMin, _config.AmbientIntervalMax);
        }

        private void OnItemCollected(HeroItem item)
        {
            // Collecting any item makes the bag visible.
            _bag.Show();
        }

        private void OnBagPickedUp()
        {
            // The throw tutorial appears only on the first pickup and lasts 12 seconds or until
            // the bag is thrown.
            if (_bagTutorialShown) return;

            _bagTutorialShown = true;
            _bagHintTimer = 12f;
            _hints.Show(BagThrowHint, "[ПКМ] Удерживать — прицелиться\n[ЛКМ] Бросить рюкзак", false);
        }

        private void OnBagThrown()
        {
            _bagHintTimer = 0f;
            _hints.Clear(BagThrowHint);
        }

        private void OnSourceDepleted(DustKind kind)
        {
            if (kind == DustKind.Magnetic)
                _hints.Show("energy_to_oxygen", "Электричество, накопленное МУ, поможет создать кислород. Для этого нужна палатка: пока я отдыхаю, установка всё переработает.");
        }

        private void OnHardLanded()
        {
            _hints.Show("hard_landing", "Ох... Надо было сначала сбросить тюк. Скафандр травит воздух.");
        }

        private void OnRestStarted()
        {
            _rests++;
            _restWasRunning = true;
        }

        private void OnRested(int foodSpent, bool usedWarmDust)
        {
            // Warm dust takes precedence. The cold message appears only when more than one food
            // was spent without it.
            if (usedWarmDust)
                _hints.Show("warm_dust_used", "Пыль всё ещё греет. Холод пережить стало легче.");
            else if (foodSpent > 1)
                _hints.Show("cold_without_dust", "Какой холод. Чтобы согреться, ушло вдвое больше еды. Надо было собрать тёплой пыли.");
        }

        private void OnInteractionResolved(InteractionResult result, Transform point)
        {
            // A refusal tells the player why, for example that resting needs food.
            if (result.Status == InteractionStatus.Rejected)
                _hints.Show(RejectedHint, result.FailedMessage);
        }

        private void OnPeriodChanged(DayPeriod period, DateTime time)
        {
            if (period != DayPeriod.Dangerous || _time.IsFastForwarding) return;
            _hints.Clear("danger_warning");
        }

        public void Dispose()
        {
            _inventory.Collected -= OnItemCollected;
            _bag.PickedUp -= OnBagPickedUp;
            _bag.Thrown -= OnBagThrown;
            _dust.SourceDepleted -= OnSourceDepleted;
            _landing.HardLanded -= OnHardLanded;
            _tents.RestStarted -= OnRestStarted;
            _schedule.PeriodChanged -= OnPeriodChanged;
            _resources.Rested -= OnRested;
            _interaction.Resolved -= OnInteractionResolved;
        }
    }
}
