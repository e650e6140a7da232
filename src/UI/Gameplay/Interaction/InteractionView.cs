/*
 * Draws a prompt that floats above a world object. Each frame it projects the target's position,
 * raised by a height offset, into the parent canvas. Show stores the target, builds the key text,
 * sizes the panel and places it at once. Hide clears the target, which LateUpdate then treats as
 * the signal to keep the container inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace _Project.Develop.Runtime.UI.Gameplay.Interaction
{
    public sealed class InteractionView : MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        [SerializeField] private RectTransform _panel;
        [SerializeField] private TMP_Text _text;

        private Transform _target;
        private Canvas _canvas;
        private Camera _camera;
        private float _height;

        public void Show(Transform target, string action, bool canExecute, float height,
            string secondary = null, string primaryKey = "E")
        {
            _target = target;
            _height = height;
            // Example: primaryKey "E", action "Open" and secondary "Drop" give two lines, "[E]
            // Open" and "[Q] Drop". The second line always shows Q, whatever primaryKey is.
            InputPromptStyle.Apply(_text, $"[{primaryKey}] {action}" + (string.IsNullOrEmpty(secondary) ? "" : $"\n[Q] {secondary}"));
            // The panel is 88 units tall for one line and 160 when the secondary line is present.
            _panel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, string.IsNullOrEmpty(secondary) ? 88f : 160f);
            _text.color = canExecute ? Color.white : new Color(1f, 0.6f, 0.45f);
            _container.SetActive(true);
            UpdatePosition();
        }

        public void Hide()
        {
            _target = null;
            _container.SetActive(false);
        }

        private void LateUpdate()
        {
            // Unity's null check also treats a destroyed target as null, so the prompt hides
            // instead of tracking it.
            if (_target != null)
                UpdatePosition();
            else
                _container.SetActive(false);
        }

        private void UpdatePosition()
        {
            if (_target == null) return; // a destroyed target would otherwise throw MissingReferenceException below.
            if (_canvas == null) _canvas = GetComponentInParent<Canvas>();
            if (_camera == null) _camera = Camera.main;
            if (_camera == null || _canvas == null) { _container.SetActive(false); return; }

            Vector3 screen = _camera.WorldToScreenPoint(_target.position + Vector3.up * _height);
            // A point behind the camera has z at or below zero and would project mirrored, so the
            // prompt is hidden then.
            _container.SetActive(screen.z > 0f);
            // For overlay canvases the conversion must be given a null camera.
            Camera canvasCamera = _canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : _canvas.worldCamera;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)_panel.parent, screen, canvasCamera, out Vector2 local))
                _panel.anchoredPosition = local;
        }
    }
}
