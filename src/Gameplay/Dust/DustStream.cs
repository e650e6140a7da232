/*
 * A stream of 14 small sprite particles under a root object parented to a given transform. The
 * stream is built hidden. Each Show call turns it on and moves every particle along its own
 * repeating path from a shifted start point to the target. Hide turns the root off again.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Dust
{
    public sealed class DustStream
    {
        private const int Count = 14;
        private const float Speed = 1.5f;
        private readonly GameObject _root;
        private readonly SpriteRenderer[] _particles = new SpriteRenderer[Count];
        private readonly float[] _phase = new float[Count];
        private readonly Vector2[] _jitter = new Vector2[Count];

        public DustStream(Transform parent)
        {
            _root = new GameObject("Dust stream");
            _root.transform.SetParent(parent, false);
            var texture = Texture2D.whiteTexture;
            // A 4×4 patch of the white texture at 32 pixels per unit is 0.125 units square, so the
            // color passed to Show sets how it looks.
            var sprite = Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 32f);
            for (var i = 0; i < Count; i++)
            {
                var particle = new GameObject("Particle");
                particle.transform.SetParent(_root.transform, false);
                _particles[i] = particle.AddComponent<SpriteRenderer>();
                _particles[i].sprite = sprite;
                _particles[i].sortingOrder = 5;
                // Starting phases are spread evenly (0, 1/14, 2/14, …) so the particles are spaced
                // out along the stream.
                _phase[i] = i / (float)Count;
                // Each particle's start is shifted by a random offset of up to 1.1 units, so the
                // stream fans out from around the source.
                _jitter[i] = Random.insideUnitCircle * 1.1f;
            }
            _root.SetActive(false);
        }

        public void Show(Vector3 from, Vector3 to, Color color, float deltaTime)
        {
            if (!_root.activeSelf) _root.SetActive(true);
            for (var i = 0; i < Count; i++)
            {
                // At a speed of 1.5, each particle crosses in about 0.67 s and then wraps back to
                // its start.
                _phase[i] = Mathf.Repeat(_phase[i] + deltaTime * Speed, 1f);
                var t = _phase[i];
                var start = from + (Vector3)_jitter[i];
                // The squared phase makes particles slow near the source and fast near the target.
                // At t = 0.5 a particle is 25% of the way along.
                _particles[i].transform.position = Vector3.Lerp(start, to, t * t);
                // Particles fade in over the first quarter of their path: alpha is 0 at t = 0 and
                // 1 from t = 0.25.
                color.a = Mathf.Clamp01(t * 4f);
                _particles[i].color = color;
            }
        }

        public void Hide()
        {
            // The null check covers a root destroyed along with its parent.
            if (_root != null && _root.activeSelf) _root.SetActive(false);
        }
    }
}
