// Stand-in for the DOTween package: the eases the game names and their standard formulas.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutCubic,
        OutBack,
    }

    internal static class EaseEvaluator
    {
        private const float BackOvershoot = 1.70158f;

        // t is the normalized time 0..1; the result is the normalized progress (OutBack overshoots 1).
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic:
                {
                    float u = 1f - t;
                    return 1f - u * u * u;
                }
                case Ease.OutBack:
                {
                    float u = t - 1f;
                    return u * u * ((BackOvershoot + 1f) * u + BackOvershoot) + 1f;
                }
                default:
                    return t;
            }
        }
    }
}
