/*
 * Runs the hero's dust-collecting device each tick. While the hero has the device, is not scripted
 * and time is not fast-forwarding, it finds the nearest non-empty DustSource within the device
 * radius and shows a hint for it. While the device button is held, and only when that source can
 * be used and its gauge has room, it drains the source into the Energy gauge (magnetic dust) or
 * the WarmDust gauge. It then turns the hero toward the source, stops walking, draws the dust
 * stream and marks collection as running in DustCollectionState. Any blocking case calls Stop. The
 * hint is cleared only when there is no device or no source, or when the controller is disabled.
 */
using System.Collections.Generic;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Characters.Core;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Gameplay.Resources;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Dust
{
    public sealed class MagneticDeviceController : Controller
    {
        /// <summary>
        /// The hint key for this controller, so clearing removes only this controller's hint.
        /// </summary>
        private const string HintSource = "device";

        private readonly Character _character;
        private readonly CharacterView _view;
        private readonly ICharacterInput _input;
        private readonly HeroInventory _inventory;
        private readonly HeroResources _resources;
        private readonly HeroSurvivalConfig _config;
        private readonly DayScheduleService _schedule;
        private readonly GameTimeService _time;
        private readonly DustCollectionState _state;
        private readonly HintService _hints;
        private readonly DustStream _stream;
        private ContactFilter2D _filter;
        private readonly List<Collider2D> _hits = new();

        public MagneticDeviceController(Character character, ICharacterInput input,
            HeroInventory inventory, HeroResources resources, HeroSurvivalConfig config,
            DayScheduleService schedule, GameTimeService time, DustCollectionState state, HintService hints)
        {
            _character = character;
            // Inactive children are searched too. The view may still be missing, so each use
            // checks it for null.
            _view = character.GetComponentInChildren<CharacterView>(true);
            _input = input;
            _inventory = inventory;
            _resources = resources;
            _config = config;
            _schedule = schedule;
            _time = time;
            _state = state;
            _hints = hints;
            _stream = new DustStream(character.transform);
            _filter = new ContactFilter2D { useTriggers = true };
            // NoFilter turns off layer, depth and normal filtering and includes triggers, so the
            // overlap query returns every collider in the circle.
            _filter.NoFilter();
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (_character == null || !_inventory.Has(HeroItem.MagneticDevice) ||
                _character.IsScripted || _time.IsFastForwarding)
            {
                Stop();
                _hints.Clear(HintSource);
                return;
            }

            var source = FindNearest();
            if (source == null)
            {
                Stop();
                _hints.Clear(HintSource);
                return;
            }

            // The ground warmth is read from the current schedule entry on every tick and passed
            // to the source, so its tint follows the time of day.
            var warm = _schedule.CurrentDefinition.GroundIsWarm;
            source.SetGroundWarm(warm);
            var magnetic = source.Kind == DustKind.Magnetic;
            var gauge = magnetic ? _resources.Energy : _resources.WarmDust;
            // The gauge counts as full once its value reaches its maximum. A full gauge blocks
            // collection but still shows a hint.
            var full = gauge.Current.Value >= gauge.Maximum;
            // Magnetic dust can be used at any time; warm dust only while the ground is warm.
            var usable = magnetic || warm;
            // The hint stays on whenever a source is in range, even when the button is not held.
            // HintFor checks full first, then cold ground, then shows the prompt.
            _hints.Show(HintSource, HintFor(magnetic, usable, full), true);
            // Aiming the bag overrides the device, even with the device button held.
            if (!_input.DeviceHeld || _input.BagAimHeld || !usable || full)
            {
                Stop();
                return;
            }

            var rate = magnetic ? _config.EnergyCollectPerSecond : _config.WarmDustCollectPerSecond;
            // The drained amount is the rate times the frame time, capped by what remains. At 10
            // per second and 0.02 s that is 0.2. The gauge gets exactly what left the source.
            var amount = source.Drain(rate * deltaTime);
            gauge.Restore(amount);
            _character.Face(source.Center.x - _character.Position.x);
            // Walking is set to zero on every collecting tick, so the hero stands still while the
            // button is held.
            _character.SetMoveDirection(0f);
            if (_view != null) _view.IsUsingDevice = true;
            _state.Begin(source.Kind);
            var color = magnetic ? new Color(0.55f, 0.92f, 1f) : new Color(1f, 0.78f, 0.55f);
            // The stream ends 0.9 units ahead of the hero, in the facing direction, and 0.1 units
            // below the hero's position.
            var hand = _character.Position + new Vector3(_character.Facing * 0.9f, -0.1f, 0f);
            _stream.Show(source.Center, hand, color, deltaTime);
            // Depletion is reported on the tick that empties the source. On the next tick
            // FindNearest skips it, so collection stops unless another source is in range.
            if (source.IsDepleted) _state.NotifyDepleted(source.Kind);
        }

        private static string HintFor(bool magnetic, bool usable, bool full)
        {
            if (full) return magnetic ? "Накопитель МУ заполнен" : "Больше пыли не унести";
            if (!usable) return "Пыль остыла: собирать её нужно, пока грунт тёплый";
            return magnetic ? "[ЛКМ] Удерживать — собрать энергию" : "[ЛКМ] Удерживать — собрать тёплую пыль";
        }

        private void Stop()
        {
            if (_view != null) _view.IsUsingDevice = false;
            _stream.Hide();
            _state.End();
        }

        private DustSource FindNearest()
        {
            _hits.Clear();
            // Candidates are ranked by the squared distance from the source's transform position,
            // not from its Center. A collider counts if it or a parent has a DustSource.
            Physics2D.OverlapCircle(_character.Position, _config.DeviceRadius, _filter, _hits);
            DustSource nearest = null;
            var best = float.MaxValue;
            foreach (var hit in _hits)
            {
                if (hit == null) continue;
                var source = hit.GetComponentInParent<DustSource>();
                if (source == null || source.IsDepleted) continue;
                var distance = ((Vector2)(source.transform.position - _character.Position)).sqrMagnitude;
                // On equal distances the first source found is kept.
                if (distance >= best) continue;
                best = distance;
                nearest = source;
            }
            return nearest;
        }

        /// <summary>
        /// Disabling stops collection and removes this controller's hint.
        /// </summary>
        protected override void OnDisable()
        {
            Stop();
            _hints.Clear(HintSource);
        }
    }
}
