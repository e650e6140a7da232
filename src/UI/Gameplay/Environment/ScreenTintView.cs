/*
 * Each unscaled frame, moves the image colour toward the target by the fraction 1 − e^(−speed·dt),
 * which is independent of frame rate. The image is disabled while alpha is .004 or less.
 */
using UnityEngine;
using UnityEngine.UI;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class ScreenTintView : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField, Min(.1f)] private float _speed = 1.2f;
        private Color _target = new(0, 0, 0, 0);

        public void SetTarget(Color color) => _target = color;

        private void Update()
        {
            Color next = Color.Lerp(_image.color, _target, 1 - Mathf.Exp(-_speed * Time.unscaledDeltaTime));
            _image.color = next;
            bool visible = next.a > .004f;
            if (_image.enabled != visible) _image.enabled = visible;
        }
    }
}
