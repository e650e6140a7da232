/*
 * Fades a canvas group to full or zero alpha at _fadeSpeed per second of unscaled time. Show sets
 * the label text, and Hide keeps the text while it fades out.
 */
using TMPro;
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class RestOverlayView : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _group;
        [SerializeField] private TMP_Text _text;
        [SerializeField, Min(.1f)] private float _fadeSpeed = 3;
        private float _target;

        public void Show(string text) { _text.text = text; _target = 1; }
        public void Hide() { _target = 0; }

        private void Update() => _group.alpha = Mathf.MoveTowards(_group.alpha, _target, _fadeSpeed * Time.unscaledDeltaTime);
    }
}
