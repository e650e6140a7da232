// Stand-in for the DOTween package: shortcut tweens on Transform, CanvasGroup and Image.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        private static float LerpFloat(float a, float b, float t) => a + (b - a) * t;

        private static Vector3 LerpVector(Vector3 a, Vector3 b, float t) => a + (b - a) * t;

        /// <summary>
        /// These shortcuts take no snapping argument, so values are never rounded, while DOTween's
        /// DOMove, DOMoveX, DOMoveY and DOJump take an optional snapping flag that rounds values to
        /// integers.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, LerpVector);
        }

        public static TweenerCore<float> DOMoveX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, endValue, duration, LerpFloat);
        }

        public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue, duration, LerpFloat);
        }

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, LerpVector);
        }

        // Moves to endValue over duration while making numJumps parabolic hops of height jumpPower on Y.
        // The sequence's ease times the whole jump; the hop inside it runs linearly.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            int jumps = Mathf.Max(1, numJumps);
            TweenerCore<Vector3> hop = new TweenerCore<Vector3>(target, () => target.position, v => target.position = v,
                endValue, duration, (a, b, t) =>
                {
                    float f = t >= 1f ? 0f : t * jumps - Mathf.Floor(t * jumps);
                    return LerpVector(a, b, t) + new Vector3(0f, jumpPower * 4f * f * (1f - f), 0f);
                });
            hop.ease = Ease.Linear;
            return DOTween.Sequence().Append(hop);
        }
    }

    public static class ShortcutExtensionsUI
    {
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration,
                (a, b, t) => a + (b - a) * t);
        }

        public static TweenerCore<float> DOFade(this Image target, float endValue, float duration)
        {
            return new TweenerCore<float>(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, (a, b, t) => a + (b - a) * t);
        }
    }
}
