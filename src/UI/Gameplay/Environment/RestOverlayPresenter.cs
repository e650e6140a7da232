/*
 * Drives the rest overlay from two events: the start of a rest shows it, and the next time advance
 * that is not fast-forwarded hides it. Initialize subscribes and starts the view hidden, and
 * Dispose unsubscribes. The _shown flag makes the hide happen once per rest and ignores advances
 * when no rest is showing.
 */
using System;
using _Project.Develop.Runtime.Gameplay.GameTime;
using _Project.Develop.Runtime.Gameplay.Tents;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    /// <summary>
    /// Shows the rest overlay when a rest starts and hides it once resting ends, that is, when time
    /// advances without fast-forward.
    /// </summary>
    public sealed class RestOverlayPresenter : IPresenter, IInitializable, IDisposable
    {
        private readonly TentService _tents;
        private readonly GameTimeService _time;
        private readonly RestOverlayView _view;
        private bool _shown;

        public RestOverlayPresenter(TentService tents, GameTimeService time, RestOverlayView view)
        { _tents = tents; _time = time; _view = view; }

        public void Initialize()
        {
            _tents.RestStarted += OnRestStarted;
            _time.Advanced += OnAdvanced;
            _view.Hide();
        }

        private void OnRestStarted() { _shown = true; _view.Show("Отдых"); }

        private void OnAdvanced(GameTimeSnapshot snapshot, double seconds)
        {
            // A fast-forwarded advance means the rest is still running. The first ordinary advance
            // after a rest start ends it.
            if (!_shown || _time.IsFastForwarding) return;
            _shown = false;
            _view.Hide();
        }

        public void Dispose()
        {
            _tents.RestStarted -= OnRestStarted;
            _time.Advanced -= OnAdvanced;
        }
    }
}
