// Stand-in for the DOTween package: the DOTween entry point, the callback type and the manager that advances tweens.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    // Holds the top-level tweens and advances them once a frame from Engine.PostUpdate.
    // Tweens nested in a sequence are not held here: their sequence drives them.
    internal static class TweenManager
    {
        private static readonly List<Tween> _active = new List<Tween>();
        private static bool _hooked;

        internal static void Add(Tween tween)
        {
            EnsureHooked();
            _active.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            _active.Remove(tween);
        }

        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null)
                return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void EnsureHooked()
        {
            if (_hooked)
                return;
            Engine.PostUpdate -= Update;
            Engine.PostUpdate += Update;
            Engine.Resetting -= Clear;
            Engine.Resetting += Clear;
            _hooked = true;
        }

        private static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in _active.ToArray())
            {
                if (!tween.active)
                    continue;
                if ((tween.hasLink && tween.link == null) || tween.TargetLost)
                {
                    tween.DoKill(false);
                    continue;
                }
                tween.Advance(tween.isIndependentUpdate ? unscaled : scaled);
            }
        }

        private static void Clear()
        {
            _active.Clear();
            _hooked = false;
        }
    }
}
