/*
 * Picks a full-screen tint from the day schedule and the hero's surroundings and passes it to the
 * view. The tint is recomputed on every period change and every environment change, and once in
 * Initialize so the first frame matches. Dispose removes both subscriptions.
 */
using System;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class ScreenTintPresenter : IPresenter, IInitializable, IDisposable
    {
        private static readonly Color Heat = new(1f, .42f, .1f, .2f);
        private static readonly Color Cold = new(.2f, .42f, 1f, .24f);
        private static readonly Color Calm = new(0, 0, 0, 0);

        private readonly DayScheduleService _schedule;
        private readonly ScreenTintView _view;
        private readonly HeroEnvironment _environment;

        public ScreenTintPresenter(DayScheduleService schedule, ScreenTintView view, HeroEnvironment environment)
        { _schedule = schedule; _view = view; _environment = environment; }

        public void Initialize()
        {
            _schedule.PeriodChanged += OnPeriodChanged;
            _environment.Changed += Refresh;
            Refresh();
        }

        private void OnPeriodChanged(DayPeriod period, DateTime time) => Refresh();

        private void Refresh()
        {
            bool heatDanger = !_schedule.IsSafe && _schedule.CurrentDefinition.DangerCause == DangerCause.Heat;
            // Inside a tunnel or dark area, IsSafe is ignored. Heat danger gives no tint, and
            // every other case gives the cold tint, even a period where IsSafe is true.
            if (_environment.InTunnel || _environment.InDarkArea) { _view.SetTarget(heatDanger ? Calm : Cold); return; }
            if (_schedule.IsSafe) { _view.SetTarget(Calm); return; }
            // An unsafe period whose danger cause is not heat shows the cold tint.
            _view.SetTarget(heatDanger ? Heat : Cold);
        }

        public void Dispose()
        {
            _schedule.PeriodChanged -= OnPeriodChanged;
            _environment.Changed -= Refresh;
        }
    }
}
