// Stand-in for the DOTween package: tween settings, callbacks, sequence building and control.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // true: the tween advances on unscaled time, so it plays while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // The tween is killed when the linked object is destroyed.
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween
        {
            t.hasLink = true;
            t.link = gameObject;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AppendTween(t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.JoinTween(t);
            return s;
        }

        // Sets the target to the given value now and tweens from it to the end value.
        public static TweenerCore<float> From(this TweenerCore<float> t, float fromValue)
        {
            t.SetFrom(fromValue);
            return t;
        }

        public static TweenerCore<Vector3> From(this TweenerCore<Vector3> t, float fromValue)
        {
            t.SetFrom(new Vector3(fromValue, fromValue, fromValue));
            return t;
        }
    }

    public static class TweenExtensions
    {
        // complete: jump to the end and call OnComplete first; OnKill is called either way.
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        // Waits until the tween completes or is killed.
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitWhile(() => t.active && !t.completed);
        }
    }
}
