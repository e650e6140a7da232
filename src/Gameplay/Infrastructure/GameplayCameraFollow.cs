/*
 * Keeps a camera at a fixed offset from a bound target. Bind snaps the camera into place straight
 * away, so no easing runs from wherever it spawned. After that, each LateUpdate copies the
 * target's x and z exactly and eases only the height with SmoothDamp.
 */
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Infrastructure
{
    /// <summary>
    /// The negative execution order makes this LateUpdate run before LateUpdate on scripts with the
    /// default order.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [DefaultExecutionOrder(-100)]
    public sealed class GameplayCameraFollow : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _offset = new(0f, 1f, -10f);

        [SerializeField, Min(0f)]
        private float _verticalSmoothTime = 0.22f;

        private Transform _target;
        private float _verticalVelocity;

        public void Bind(Transform target)
        {
            _target = target;

            if (_target != null)
            {
                transform.position = _target.position + _offset;
            }
        }

        private void LateUpdate()
        {
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            if (_target == null)
            {
                return;
            }

            Vector3 targetPosition = _target.position + _offset;

            // Only y is smoothed. With offset (0, 1, -10) and the target at (5, 2, 0), the camera
            // moves to x 5 and z -10 at once, while y closes in on 3. _verticalVelocity carries
            // the SmoothDamp state from one frame to the next.
            targetPosition.y = Mathf.SmoothDamp(
                transform.position.y,
                targetPosition.y,
                ref _verticalVelocity,
                _verticalSmoothTime);

            transform.position = targetPosition;
        }
    }
}
