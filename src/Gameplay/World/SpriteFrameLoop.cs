/*
 * Cycles a SpriteRenderer through a frame array at a fixed rate and does nothing when the array is
 * empty.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    [RequireComponent(typeof(SpriteRenderer))]
    public sealed class SpriteFrameLoop : MonoBehaviour
    {
        [SerializeField] private Sprite[] _frames = System.Array.Empty<Sprite>();
        [SerializeField, Min(0.1f)] private float _framesPerSecond = 6f;

        private SpriteRenderer _renderer;
        private float _time;

        private void Awake()
        {
            _renderer = GetComponent<SpriteRenderer>();
            // Seeding the timer with the x position gives copies at different x a different phase.
            _time = transform.position.x;
        }

        private void Update()
        {
            if (_frames.Length == 0)
                return;

            _time += Time.deltaTime;
            // At 6 fps with 4 frames and time 1.0, Repeat(6, 4) is 2, so frame 2 shows.
            _renderer.sprite = _frames[(int)Mathf.Repeat(_time * _framesPerSecond, _frames.Length)];
        }
    }
}
