/*
 * Shows the monologue service's current text in a SubtitleView. Initialize gives the service the
 * view's Paginate delegate, subscribes to Changed and refreshes at once. Refresh shows the text,
 * the confirm state and page numbers only while a monologue plays with subtitles on, and hides the
 * view otherwise. Dispose removes both the subscription and the delegate.
 */
using System;
using _Project.Develop.Runtime.Gameplay.Story;
using _Project.Develop.Runtime.Infrastructure.DI;
using _Project.Develop.Runtime.UI.Core;

namespace _Project.Develop.Runtime.UI.Gameplay.Subtitles
{
    public sealed class SubtitlePresenter : IPresenter, IInitializable, IDisposable
    {
        private readonly MonologueService _monologues;
        private readonly SubtitleView _view;

        public SubtitlePresenter(MonologueService monologues, SubtitleView view)
        {
            _monologues = monologues;
            _view = view;
        }

        public void Initialize()
        {
            _monologues.Paginate = _view.Paginate;
            _monologues.Changed += Refresh;
            Refresh();
        }

        private void Refresh()
        {
            if (_monologues.IsPlaying && _monologues.ShowSubtitles)
                _view.Show(_monologues.CurrentText, _monologues.WaitForConfirm,
                    _monologues.PageNumber, _monologues.PageCount);
            else
                _view.Hide();
        }

        public void Dispose()
        {
            _monologues.Changed -= Refresh;
            _monologues.Paginate = null;
        }
    }
}
