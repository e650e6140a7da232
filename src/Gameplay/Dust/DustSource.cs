/*
 * A scene object holding a pile of dust that can be drained, starting from its capacity. Drain
 * takes up to the requested amount, returns what it took and hides the renderer once the pile is
 * empty. The visuals depend on the kind. Magnetic dust shrinks with its remaining fraction, and
 * its Update cycles frames and bobs it. Other kinds step through frames by the drained fraction
 * and are tinted warm or cold.
 */
using System;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Dust
{
    public sealed class DustSource : MonoBehaviour
    {
        [SerializeField, Min(1f)] private float _capacity = 25f;
        [SerializeField] private DustKind _kind;
        [SerializeField] private SpriteRenderer _renderer;
        [SerializeField] private Sprite[] _frames = Array.Empty<Sprite>();
        [SerializeField, Min(0.1f)] private float _framesPerSecond = 5f;
        [SerializeField] private Color _warmTint = new(1f, 0.82f, 0.62f, 1f);
        [SerializeField] private Color _coldTint = new(0.62f, 0.72f, 0.9f, 1f);

        private float _remaining;
        private bool _groundIsWarm = true;
        private Vector3 _baseScale;
        private Vector3 _basePosition;
        private float _time;

        /// <summary>
        /// The ratio of remaining dust to capacity, kept between 0 and 1.
        /// </summary>
        private float Fraction => Mathf.Clamp01(_remaining / _capacity);

        public DustKind Kind => _kind;
        public bool IsDepleted => _remaining <= 0f;
        public Vector3 Center => _renderer != null ? _renderer.bounds.center : transform.position;

        private void Awake()
        {
            _remaining = _capacity;
            _baseScale = _renderer.transform.localScale;
            _basePosition = _renderer.transform.localPosition;
            // The animation clock starts from the world x position, so sources at different places
            // animate and bob out of step.
            _time = transform.position.x;
            RefreshStage();
        }

        public void SetGroundWarm(bool warm)
        {
            // Sources of other kinds ignore the call.
            if (_kind != DustKind.Warm) return;
            _groundIsWarm = warm;
            _renderer.color = warm ? _warmTint : _coldTint;
        }

        public float Drain(float amount)
        {
            if (IsDepleted) return 0f;
            // The amount taken is capped by what remains. With 2 left and 5 requested, it takes 2,
            // leaves 0, hides the renderer and returns 2.
            var taken = Mathf.Min(amount, _remaining);
            _remaining -= taken;
            RefreshStage();
            if (IsDepleted) _renderer.enabled = false;
            return taken;
        }

        private void Update()
        {
            if (_kind != DustKind.Magnetic || IsDepleted || _frames.Length == 0) return;
            _time += Time.deltaTime;
            // Repeat keeps the index within range: at 5 frames per second with 4 frames and a time
            // of 1.0, 5 wraps to frame 1. The bob goes up and down by 0.18 units.
            _renderer.sprite = _frames[(int)Mathf.Repeat(_time * _framesPerSecond, _frames.Length)];
            _renderer.transform.localPosition = _basePosition + Vector3.up *
                (Mathf.Sin(_time * 1.3f) * 0.18f);
        }

        private void RefreshStage()
        {
            if (_kind == DustKind.Magnetic)
            {
                // The scale goes from half size when empty to full size when full. Half drained
                // gives 0.75.
                _renderer.transform.localScale = _baseScale * Mathf.Lerp(0.5f, 1f, Fraction);
                return;
            }

            if (_frames.Length == 0) return;
            var drained = 1f - Fraction;
            // With 4 frames and 10 of 25 left, drained is 0.6 and 0.6 × 4 = 2.4 gives stage 2. A
            // full pile shows frame 0, and an empty one (4) is clamped to the last frame, 3.
            var stage = Mathf.Clamp((int)(drained * _frames.Length), 0, _frames.Length - 1);
            _renderer.sprite = _frames[stage];
            _renderer.color = _groundIsWarm ? _warmTint : _coldTint;
        }
    }
}
