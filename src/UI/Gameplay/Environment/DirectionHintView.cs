/*
 * Fades a canvas group toward _visibleAlpha or zero at _fadeSpeed alpha per second, using unscaled
 * time so the fade still runs while time scale is zero.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.UI.Gameplay.Environment
{
    public sealed class DirectionHintView : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _group;
        [SerializeField, Range(0, 1)] private float _visibleAlpha = 0.55f;
        [SerializeField, Min(.1f)] private float _fadeSpeed = 1.5f;
        private float _target;

        public void SetVisible(bool visible) { _target = visible ? _visibleAlpha : 0; }

        private void Update() => _group.alpha = Mathf.MoveTowards(_group.alpha, _target, _fadeSpeed * Time.unscaledDeltaTime);
    }
}
