/*
 * Moves a background layer in every LateUpdate by a fraction of the main camera's position. It can
 * optionally wrap by a repeat width so a tiled sprite never drifts out of view.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.World
{
    public sealed class ParallaxLayer : MonoBehaviour
    {
        /// <summary>
        /// Fraction of camera movement the layer copies.
        /// </summary>
        [SerializeField, Range(0f, 1f)]
        [Tooltip("0 — стоит как мир, 1 — едет вместе с камерой")]
        private float _followX = 0.8f;
        
        [SerializeField, Range(0f, 1f)] 
        private float _followY = 0.75f;
        
        [SerializeField, Min(0f)]
        [Tooltip("Ширина повторяемого спрайта; 0 — слой не повторяется")]
        private float _repeatWidth;
        
        [SerializeField] private Vector2 _offset;

        private Camera _camera;

        private void LateUpdate()
        {
            if (_camera == null)
            {
                // The camera is looked up lazily and retried each frame until one exists.
                _camera = Camera.main;
                if (_camera == null)
                    return;
            }

            var cameraPosition = _camera.transform.position;
            
            // Without a repeat width, x is the camera's x times followX: 10 × 0.8 gives 8.
            float x;
            if (_repeatWidth > 0f)
            {
                // With followX 0.8, width 5 and camera x 10, space is 2 and x is 8. At camera x
                // 30, space is 6 and wraps to 1, so x is 29, which keeps the layer within one
                // width behind the camera.
                var space = cameraPosition.x * (1f - _followX);
                x = cameraPosition.x - Mathf.Repeat(space, _repeatWidth);
            }
            else
                x = cameraPosition.x * _followX;

            var position = transform.position;
            position.x = x + _offset.x;
            position.y = cameraPosition.y * _followY + _offset.y;
            transform.position = position;
        }
    }
}
