// Stand-in for the DOTween package: the tween base, Tweener and the generic tweener that sets a value through a setter.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal Ease ease;
        internal bool isIndependentUpdate;
        internal bool hasLink;
        internal GameObject link;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;
        internal bool active = true;
        internal bool started;
        internal bool completed;
        internal float elapsed;

        internal abstract float Duration { get; }
        internal virtual bool TargetLost => false;

        // Reads start values the first time the tween is reached.
        internal virtual void Startup()
        {
        }

        // Puts the target where the tween is at the given time (0..Duration), with the tween's ease.
        internal abstract void Goto(float time);

        internal void EnsureStarted()
        {
            if (started)
                return;
            started = true;
            Startup();
        }

        internal void Advance(float deltaTime)
        {
            EnsureStarted();
            elapsed += deltaTime;
            if (elapsed < Duration)
            {
                Goto(elapsed);
                return;
            }
            elapsed = Duration;
            Goto(Duration);
            // A callback of a nested tween may have killed this one meanwhile.
            if (!active)
                return;
            completed = true;
            TweenManager.Invoke(onComplete);
            DoKill(false);
        }

        internal void DoKill(bool complete)
        {
            if (!active)
                return;
            if (complete && !completed)
            {
                EnsureStarted();
                elapsed = Duration;
                Goto(Duration);
                completed = true;
                TweenManager.Invoke(onComplete);
            }
            active = false;
            TweenManager.Remove(this);
            TweenManager.Invoke(onKill);
        }

        internal float Progress(float time)
        {
            float duration = Duration;
            return EaseEvaluator.Evaluate(ease, duration > 0f ? Mathf.Clamp01(time / duration) : 1f);
        }
    }

    public abstract class Tweener : Tween
    {
    }
}

namespace DG.Tweening.Core
{
    // Tweens a value of type T from its start (read at startup, or given by From) to an end value.
    public sealed class TweenerCore<T> : Tweener
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _interpolate;
        private readonly float _duration;
        private readonly T _end;
        private T _start;
        private bool _hasStart;

        internal TweenerCore(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> interpolate)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            _duration = duration;
            _interpolate = interpolate;
            ease = Ease.OutQuad;
            TweenManager.Add(this);
        }

        internal override float Duration => _duration;

        // A destroyed target (Unity's == null) ends a top-level tween and is skipped inside a sequence.
        internal override bool TargetLost => _target is not null && _target == null;

        internal void SetFrom(T from)
        {
            _start = from;
            _hasStart = true;
            if (!TargetLost)
                _setter(from);
        }

        internal override void Startup()
        {
            if (!_hasStart && !TargetLost)
            {
                _start = _getter();
                _hasStart = true;
            }
        }

        internal override void Goto(float time)
        {
            if (TargetLost)
                return;
            _setter(_interpolate(_start, _end, Progress(time)));
        }
    }
}
