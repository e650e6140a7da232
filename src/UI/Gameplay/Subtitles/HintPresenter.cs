/*
 * Keeps a HintView in step with HintService. Initialize subscribes to Changed and pushes the
 * current text and button hints at once, so the view is right before any change fires. Dispose
 * removes the subscription.
 */
using System;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;

namespace _Project.Develop.Runtime.UI.Gameplay.Subtitles
{
    public sealed class HintPresenter : IPresenter, IInitializable, IDisposable
    {
        private readonly HintService _hints;
        private readonly HintView _view;

        public HintPresenter(HintService hints, HintView view)
        {
            _hints = hints;
            _view = view;
        }

        public void Initialize()
        {
            _hints.Changed += Refresh;
            Refresh();
        }

        private void Refresh()
        {
            _view.ShowNotification(_hints.TextHint);
            _view.ShowButtons(_hints.ButtonHint);
        }

        public void Dispose() => _hints.Changed -= Refresh;
    }
}
