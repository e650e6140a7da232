/*
 * Reveals one comic panel. Hide makes it invisible at full size at once. Show sets the sprite and
 * caption, then over 0.45 seconds fades it in and grows it from 96% to full size.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.Comics
{
    public sealed class ComicPanelView : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _group;
        [SerializeField] private Image _image;
        [SerializeField] private TMP_Text _caption;

        public void Hide()
        {
            _group.alpha = 0f;
            transform.localScale = Vector3.one;
        }

        public void Show(Sprite image, string caption)
        {
            _image.sprite = image;
            _caption.text = caption;
            transform.localScale = Vector3.one * 0.96f;
            // SetUpdate(true) runs the tween on unscaled time, so it plays while the game is
            // paused. SetLink kills the tween when this object is destroyed.
            _group.DOFade(1f, 0.45f).SetUpdate(true).SetLink(gameObject);
            transform.DOScale(1f, 0.45f).SetUpdate(true).SetEase(Ease.OutCubic).SetLink(gameObject);
        }
    }
}
