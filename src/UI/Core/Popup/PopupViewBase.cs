using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Core.Popup
{
    /// <summary>
    /// Base of popup views: plays the PopupAnimationsCreator show and hide animations on the body
    /// and the anticlicker behind it.
    /// </summary>
    public abstract class PopupViewBase : MonoBehaviour, IShowableView
    {
        [SerializeField] private CanvasGroup _body;
        [SerializeField] private Image _anticlicker;
        [SerializeField] private PopupAnimationTypes _animationType = PopupAnimationTypes.Expand;
        [SerializeField, Range(0f, 1f)] private float _anticlickerMaxAlpha = 0.75f;

        private Tween _animation;

        public Tween Show()
        {
            return Play(PopupAnimationsCreator.CreateShowAnimation(_body, _anticlicker, _animationType,
                _anticlickerMaxAlpha));
        }

        public Tween Hide()
        {
            return Play(PopupAnimationsCreator.CreateHideAnimation(_body, _anticlicker, _animationType,
                _anticlickerMaxAlpha));
        }

        /// <summary>
        /// A new animation kills the running one, so show and hide never fight over the same
        /// values. Unscaled time keeps popups animating at time scale 0, as the pause popup opens;
        /// the link kills the animation with the view.
        /// </summary>
        private Tween Play(Sequence animation)
        {
            _animation?.Kill();
            _animation = animation.SetUpdate(true).SetLink(gameObject);
            return _animation;
        }
    }
}
