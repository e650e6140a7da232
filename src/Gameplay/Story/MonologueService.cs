/*
 * Plays monologues from StoryConfig by id, as a queue of subtitle pages. Play splits each line
 * through the optional Paginate function, queues the pages with their hidden and confirm flags,
 * and starts the first page if nothing is showing. Next dequeues a page, sets the public state,
 * requests its voice and raises Changed. UpdateLogic advances pages on a timer, or on an interact
 * press for confirm pages, and only in the Gameplay or Cutscene state.
 */
using System;
using System.Collections.Generic;
using _Project.Develop.Runtime.Configs.Gameplay;
using _Project.Develop.Runtime.Gameplay.Hero;
using _Project.Develop.Runtime.Infrastructure.AppStates;
using _Project.Develop.Runtime.Utilities.Controllers;
using _Project.Develop.Runtime.Utilities.Input.Contracts;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Story
{
    public sealed class MonologueService : Controller
    {
        private readonly StoryConfig _config;
        private readonly HeroInventory _inventory;
        private readonly ICharacterInput _input;
        private readonly AppStateService _app;
        private readonly Queue<(MonologueLine Line, bool Hidden, bool Confirm, int Page, int Pages)> _queue = new();
        /// <summary>
        /// Ids already started. Play with once true skips these.
        /// </summary>
        private readonly HashSet<string> _played = new();
        private float _lineTime;
        private int _shownFrame;
        private bool _confirm;
        public Func<string, string[]> Paginate { get; set; }

        public string CurrentText { get; private set; }
        public bool ShowSubtitles { get; private set; }
        public bool IsPlaying => !string.IsNullOrEmpty(CurrentText);
        public bool WaitForConfirm => IsPlaying && _confirm;
        public int PageNumber { get; private set; }
        public int PageCount { get; private set; }

        public event Action Changed;
        public event Action<AudioClip> VoiceRequested;

        public MonologueService(StoryConfig config, HeroInventory inventory, ICharacterInput input, AppStateService app)
        {
            _config = config;
            _inventory = inventory;
            _input = input;
            _app = app;
        }

        /// <summary>
        /// An id is marked as played only once it is found with lines, so a missing id can be tried
        /// again later.
        /// </summary>
        public bool Play(string id, bool once = true)
        {
            if (string.IsNullOrEmpty(id) || once && _played.Contains(id))
                return false;
            if (!_config.TryGet(id, out var entry) || entry.Lines == null || entry.Lines.Length == 0)
            {
                Debug.LogWarning($"Монолог '{id}' не найден в StoryConfig.");
                return false;
            }
            _played.Add(id);
            // Decided once for the whole entry. Pages wait for interact only in Gameplay with
            // visible subtitles, and only when the entry asks for it or the inventory is still
            // incomplete.
            var waitForConfirm = _app.Current == AppState.Gameplay && !entry.HideSubtitles &&
                           (entry.WaitForConfirm || !_inventory.HasAll);
            foreach (var line in entry.Lines)
            {
                // Without Paginate, each line is a single page. Blank pages are skipped, and only
                // the first page of a line carries its voice.
                var parts = Paginate?.Invoke(line.Text) ?? new[] { line.Text };

                for (var i = 0; i < parts.Length; i++)
                {
                    if (string.IsNullOrWhiteSpace(parts[i])) continue;
                    var part = new MonologueLine { Text = parts[i], Voice = i == 0 ? line.Voice : null };
                    _queue.Enqueue((part, entry.HideSubtitles, waitForConfirm, i + 1, parts.Length));
                }
            }

            if (!IsPlaying) Next();
            return true;
        }

        /// <summary>
        /// Drops whatever was queued or showing and starts this id even if it has played before. If
        /// Play fails, Changed still fires so that listeners see the cleared text.
        /// </summary>
        public void PlayNow(string id)
        {
            _queue.Clear();
            CurrentText = null;
            ShowSubtitles = false;
            if (!Play(id, once: false))
                Changed?.Invoke();
        }

        protected override void UpdateLogic(float deltaTime)
        {
            if (!IsPlaying || _app.Current is not AppState.Gameplay and not AppState.Cutscene) return;

            if (WaitForConfirm)
            {
                // The frame check stops an interact press in the same frame the page appeared from
                // skipping that page at once.
                if (_shownFrame != Time.frameCount && _input.TryConsumeInteract())
                    Next();
                return;
            }

            _lineTime -= deltaTime;
            if (_lineTime <= 0f) Next();
        }

        private void Next()
        {
            if (_queue.Count == 0)
            {
                CurrentText = null;
                ShowSubtitles = false;
                _confirm = false;
                Changed?.Invoke();
                return;
            }

            var (line, hidden, confirm, page, pages) = _queue.Dequeue();
            CurrentText = line.Text;
            ShowSubtitles = !hidden;
            _confirm = confirm;
            PageNumber = page;
            PageCount = pages;
            _shownFrame = Time.frameCount;
            var subtitleDuration = _config.GetSubtitleDuration(CurrentText);
            // A voiced page stays at least as long as its clip plus a quarter second. For example,
            // a 3 s clip with a 2 s subtitle time gives 3.25 s.
            _lineTime = line.Voice != null ? Mathf.Max(subtitleDuration, line.Voice.length + 0.25f) : subtitleDuration;
            if (line.Voice != null) VoiceRequested?.Invoke(line.Voice);
            Changed?.Invoke();
        }
    }
}
