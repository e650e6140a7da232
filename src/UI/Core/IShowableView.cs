/*
 * Defines a view whose Show and Hide return DOTween tweens, so callers can chain or wait on the
 * animation.
 */
using DG.Tweening;

namespace _Project.Develop.Runtime.UI.Core
{
    public interface IShowableView : IView
    {
        public Tween Hide();
        public Tween Show();
    }
}
