/*
 * Runs the hero's tent: placing it from the inventory, packing it back and resting inside it, each
 * played as an in-game fast-forward of time. Placing and packing go through BeginWork, which marks
 * the service busy, hides the hero and bag, and finishes when the tent visual's animation calls
 * back. Resting ends when the time service reports an advance after fast-forwarding has stopped.
 * The _working and IsResting flags together make up IsBusy, which gates each public action, and
 * HideActors and RestoreActors bracket each phase. Dispose unsubscribes from time advances.
 */
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Tents
{
    public sealed class TentService : IDisposable
    {
        private readonly TentFactory _factory;
        private readonly HeroResources _resources;
        private readonly GameTimeService _gameTime;
        private readonly DayScheduleService _schedule;
        private readonly HeroSurvivalConfig _config;
        private readonly HeroInventory _inventory;
        private readonly HeroBag _bag;
        private readonly HeroContext _hero;

        /// <summary>
        /// _visual and _tent are set together on placement and cleared together when packing
        /// finishes.
        /// </summary>
        private TentVisual _visual;
        private bool _working;
        /// <summary>
        /// _actorsHidden makes hiding and restoring idempotent; _heroWasActive records the hero
        /// view's state so restoring returns it to that state instead of forcing it on.
        /// </summary>
        private bool _actorsHidden;
        private bool _heroWasActive;
        private GameObject _tent;

        public event System.Action Placed;
        public event System.Action Packed;
        public event System.Action RestStarted;

        public bool HasTent => _tent != null;
        public bool IsResting { get; private set; }
        public bool IsBusy => _working || IsResting;

        /// <summary>
        /// Besides having no tent up and not being busy, placing needs the tent item in the
        /// inventory and the bag carried on the hero.
        /// </summary>
        public bool CanPlace =>
            !IsBusy && !HasTent && _inventory.Has(HeroItem.Tent) && _bag.IsOnHero;

        public TentService(TentFactory factory, HeroResources resources, GameTimeService gameTime,
            HeroSurvivalConfig config, DayScheduleService schedule, HeroInventory inventory, HeroBag bag,
            HeroContext hero)
        {
            _factory = factory;
            _resources = resources;
            _gameTime = gameTime;
            _config = config;
            _schedule = schedule;
            _inventory = inventory;
            _bag = bag;
            _hero = hero;
            _gameTime.Advanced += OnTimeAdvanced;
        }

        /// <summary>
        /// True when the hero is at least TentLeashDistance from the tent on x and the direction
        /// points further away. Example: tent at x 0, hero at 12, leash 10: direction +1 gives
        /// true, -1 gives false. Mathf.Sign treats 0 as positive.
        /// </summary>
        public bool IsBeyondLeash(Vector3 heroPosition, float direction)
        {
            if (_tent == null)
                return false;

            var delta = heroPosition.x - _tent.transform.position.x;
            return Mathf.Abs(delta) >= _config.TentLeashDistance &&
                   Mathf.Sign(delta) == Mathf.Sign(direction);
        }

        /// <summary>
        /// Single action key: with no tent it places one at the hero's feet, otherwise it rests
        /// when the hero is near the tent and does nothing when the hero is far away.
        /// </summary>
        public void Use(Vector3 heroFeetPosition)
        {
            if (IsBusy || _gameTime.IsFastForwarding || _hero.Character == null || _hero.Character.IsScripted) return;

            if (_tent == null)
            {
                if (!CanPlace)
                    return;

                _tent = _factory.Create(heroFeetPosition);
                // The tent interactable must be wired back to this service so its prompts can
                // reach TryRest and TryPack.
                var interactable = _tent.GetComponent<TentInteractable>();
                
                if (interactable == null)
                    throw new InvalidOperationException("Tent prefab requires TentInteractable.");

                interactable.Initialize(this);
                _visual = _tent.GetComponent<TentVisual>();
                BeginWork(packing: false);
            }
            else if (IsNearby(heroFeetPosition) && !TryRest(_tent))
                Debug.Log("Отдых невозможен: закончилась еда.");
        }
        
        public void Pack(Vector3 heroFeetPosition)
        {
            if (_tent == null || !IsNearby(heroFeetPosition))
                return;

            TryPack(_tent);
        }

        public bool TryRest(GameObject tent)
        {
            if (tent == null || tent != _tent || IsBusy || _gameTime.IsFastForwarding || _hero.Character == null ||
                _hero.Character.IsScripted)
                return false;

            var when = _gameTime.Current.DateTime;
            var currentDefinition = _schedule.GetDefinitionAt(when);
            // Default rest length in game seconds; RestMinutes 120 gives 7200.
            var seconds = _config.RestMinutes * 60d;

            // During a dangerous period the hero sleeps until the next safe start, even if that is
            // longer than the default. Otherwise the default is cut at the next danger start: 7200
            // becomes 1800 if danger begins in 1800 seconds.
            if (currentDefinition.Period == DayPeriod.Dangerous && _schedule.FindNextSafeStart(when) is { } safeStart)
            {
                seconds = _gameTime.SecondsUntil(safeStart);
            }
            else
            {
                var dangerStart = _schedule.FindNextDangerStart(when);
                if (dangerStart != null)
                    seconds = Math.Min(seconds, _gameTime.SecondsUntil(dangerStart.Value));
            }

            var coldWake = currentDefinition.Period == DayPeriod.Dangerous && currentDefinition.DangerCause == DangerCause.Cold;
            // The resources decide whether rest is possible; a refusal returns before anything is
            // started.
            if (!_resources.TryRest(coldWake))
                return false;

            // IsResting stays true until OnTimeAdvanced sees that fast-forwarding has stopped.
            _gameTime.StartFastForward(seconds, _config.TentRestFastForwardSeconds, TimeAdvanceReason.TentRest);
            IsResting = true;
            HideActors();
            _visual?.SetSleeping(true);
            RestStarted?.Invoke();
            return true;
        }

        public bool TryPack(GameObject tent)
        {
            if (tent == null || tent != _tent || IsBusy || _gameTime.IsFastForwarding ||
                _hero.Character == null || _hero.Character.IsScripted)
                return false;

            BeginWork(packing: true);
            return true;
        }

        private void BeginWork(bool packing)
        {
            _working = true;
            // Setup and packing take at least 1.2 real seconds, whatever the config says.
            var realSeconds = Mathf.Max(1.2f, _config.TentWorkFastForwardSeconds);
            _gameTime.StartFastForward((packing ? _config.PackingMinutes : _config.SetupMinutes) * 60d,
                realSeconds, packing ? TimeAdvanceReason.TentPacking : TimeAdvanceReason.TentSetup);
            HideActors();

            // Without a visual, both callbacks run at once and the work finishes within this call.
            if (_visual != null)
                _visual.PlayWork(packing, realSeconds, ShowWorkFrame, FinishWork);
            else
            {
                ShowWorkFrame();
                FinishWork();
            }

            return;

            void ShowWorkFrame()
            {
                if (!packing)
                    Placed?.Invoke();
            }

            // The _working guard turns a late animation callback into a no-op once
            // InterruptForDeath or Dispose has cleared the flag, so the tent is not removed then.
            void FinishWork()
            {
                if (!_working)
                    return;

                _working = false;
                RestoreActors();

                if (packing)
                {
                    // The fields are cleared before Destroy, so HasTent is already false when
                    // Packed fires.
                    var removed = _tent;
                    _tent = null;
                    _visual = null;
                    if (removed != null)
                        UnityEngine.Object.Destroy(removed);

                    Packed?.Invoke();
                }
            }
        }

        private void HideActors()
        {
            if (_actorsHidden)
                return;

            _actorsHidden = true;
            _heroWasActive = _hero.View != null && _hero.View.gameObject.activeSelf;
            _hero.Character?.BeginScriptedMotion();
            if (_hero.View != null)
                _hero.View.gameObject.SetActive(false);

            if (_bag.IsOnHero)
                _bag.SetVisible(false);
        }

        private void RestoreActors()
        {
            if (!_actorsHidden)
                return;

            _actorsHidden = false;
            if (_hero.View != null)
                _hero.View.gameObject.SetActive(_heroWasActive);
            if (_hero.Character != null)
                _hero.Character.EndScriptedMotion();
            if (_bag.IsOnHero)
                _bag.SetVisible(true);
        }

        /// <summary>
        /// Advances that arrive while still fast-forwarding are ignored; the first one after that
        /// wakes the hero and brings the actors back.
        /// </summary>
        private void OnTimeAdvanced(GameTimeSnapshot snapshot, double seconds)
        {
            if (!IsResting || _gameTime.IsFastForwarding)
                return;

            IsResting = false;
            if (_visual != null)
                _visual.SetSleeping(false);
            RestoreActors();
        }

        /// <summary>
        /// Clears both busy flags and shows the actors again. The tent stays in place, and a
        /// pending FinishWork callback then does nothing.
        /// </summary>
        public void InterruptForDeath()
        {
            _working = false;
            IsResting = false;
            if (_visual != null)
                _visual.SetSleeping(false);
            RestoreActors();
        }

        public void Dispose()
        {
            _gameTime.Advanced -= OnTimeAdvanced;
            _working = false;
            IsResting = false;
            if (_visual != null)
                _visual.SetSleeping(false);
            RestoreActors();
        }

        /// <summary>
        /// Compares in the XY plane by squared distance. InteractionDistance 1.5 gives a limit of
        /// 2.25, so an offset of (1, 1), at 2, counts as nearby. Needs _tent to be non-null.
        /// </summary>
        private bool IsNearby(Vector3 heroFeetPosition)
        {
            var delta = (Vector2)(_tent.transform.position - heroFeetPosition);
            var distance = _config.InteractionDistance;
            return delta.sqrMagnitude <= distance * distance;
        }
    }
}
