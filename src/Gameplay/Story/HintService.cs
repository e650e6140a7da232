/*
 * Keeps one hint text per source key, in the order each source first appeared, with an optional
 * countdown per source, and reports changes through Changed. Show adds or replaces a source's text
 * and either sets or removes its timer, and Clear removes both. Update must be called every frame
 * with the elapsed time, so that timed hints expire after two seconds unless Show refreshes them.
 * The newest-entry properties read the list from its end, so a source whose text is replaced keeps
 * its earlier position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace _Project.Develop.Runtime.Gameplay.Story
{
    public sealed class HintService
    {
        /// <summary>
        /// Pairs of source and text. A replaced text stays at the index its source first got.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> _active = new();
        /// <summary>
        /// Seconds left for each auto-hiding source. Sources shown with autoHide false have no
        /// entry here and stay until cleared.
        /// </summary>
        private readonly Dictionary<string, float> _timers = new();
        private float _displayDuration = 2f;

        /// <summary>
        /// Returns the most recently added source's text, or null when no hints are shown.
        /// </summary>
        public string Current => _active.Count == 0 ? null : _active[^1].Value;
        /// <summary>Источник самой поздней подсказки.</summary>
        public string CurrentSource => _active.Count == 0 ? null : _active[^1].Key;
        /// <summary>Самая поздняя подсказка без меток кнопок.</summary>
        public string TextHint => GetCurrentHint(false);
        /// <summary>Самая поздняя подсказка с метками кнопок в квадратных
        /// скобках.</summary>
        public string ButtonHint => GetCurrentHint(true);

        public event Action Changed;

        /// <summary>
        /// Scans from the newest entry back. With withButtons true it returns the newest text
        /// containing a bracketed label such as "[F]", and with false the newest text without one.
        /// Null or empty texts count as having no label.
        /// </summary>
        private string GetCurrentHint(bool withButtons)
        {
            for (var index = _active.Count - 1; index >= 0; index--)
            {
                var text = _active[index].Value;
                if ((!string.IsNullOrEmpty(text) && Regex.IsMatch(text, @"\[[^\]\r\n]+\]")) != withButtons)
                    continue;
                return text;
            }

            return null;
        }

        public void Show(string source, string text, bool autoHide = true)
        {
            var index = _active.FindIndex(pair => pair.Key == source);

            if (index >= 0)
            {
                // Showing the same text again keeps its place and restarts its timer. Passing
                // autoHide false only makes it stay.
                if (_active[index].Value == text)
                {
                    if (!autoHide) _timers.Remove(source);
                    else _timers[source] = _displayDuration;
                    return;
                }

                _active[index] = new KeyValuePair<string, string>(source, text);
            }
            else
            {
                _active.Add(new KeyValuePair<string, string>(source, text));
            }

            if (autoHide) _timers[source] = _displayDuration;
            else _timers.Remove(source);
            Changed?.Invoke();
        }

        public void Clear(string source)
        {
            if (_active.RemoveAll(pair => pair.Key == source) > 0)
            {
                _timers.Remove(source);
                Changed?.Invoke();
            }
        }

        public void Update(float deltaTime)
        {
            var changed = false;

            // The keys are copied first because Clear removes entries from the dictionary during
            // the loop.
            foreach (var source in _timers.Keys.ToList())
            {
                _timers[source] -= deltaTime;

                if (_timers[source] > 0f)
                    continue;

                Clear(source);
                changed = true;
            }

            if (changed)
                Changed?.Invoke();
        }
    }
}
