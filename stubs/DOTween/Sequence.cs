// Stand-in for the DOTween package: a sequence that drives its nested tweens on one timeline.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private struct Entry
        {
            public float start;
            public Tween tween;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private float _duration;
        private float _lastStart;

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal override float Duration => _duration;

        /// <summary>
        /// Accepts a tween at any time, even one already nested elsewhere or after the sequence has
        /// started, while DOTween rejects a tween already in a sequence and locks a sequence once
        /// it starts.
        /// </summary>
        internal void Insert(float start, Tween tween)
        {
            TweenManager.Remove(tween);
            _entries.Add(new Entry { start = start, tween = tween });
            _lastStart = start;
            _duration = Mathf.Max(_duration, start + tween.Duration);
        }

        internal void AppendTween(Tween tween)
        {
            Insert(_duration, tween);
        }

        internal void JoinTween(Tween tween)
        {
            Insert(_lastStart, tween);
        }

        internal override void Goto(float time)
        {
            float position = _duration > 0f ? Mathf.Clamp(Progress(time) * _duration, 0f, _duration) : 0f;
            foreach (Entry entry in _entries)
            {
                Tween tween = entry.tween;
                if (tween.completed || position < entry.start)
                    continue;
                tween.EnsureStarted();
                float local = Mathf.Min(position - entry.start, tween.Duration);
                tween.Goto(local);
                if (local >= tween.Duration)
                {
                    tween.completed = true;
                    TweenManager.Invoke(tween.onComplete);
                }
            }
        }
    }
}
