/*
 * Rotates a transform in its local space by _rotationOffset, given as Euler angles, over _duration
 * seconds. Duration and offset are validated before any change. The rotation is then spherically
 * interpolated one step per await, and it ends exactly on the target rotation. Cancellation, or
 * destruction of the target partway through, surfaces as OperationCanceledException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Rotates the target by a local rotation offset over a configured duration.
    /// </summary>
    public sealed class RotateObjectInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private float _duration = 1f;

        [SerializeField]
        private Vector3 _rotationOffset;

        public async Task ExecuteAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new InvalidOperationException(
                    "RotateObjectInteractionAction requires a target.");
            }

            if (float.IsNaN(_duration) || float.IsInfinity(_duration) || _duration < 0f)
            {
                throw new InvalidOperationException(
                    "RotateObjectInteractionAction duration must be finite and non-negative.");
            }

            // A non-finite angle would make Quaternion.Euler produce an invalid rotation, so it is
            // rejected up front.
            if (!IsFinite(_rotationOffset.x) ||
                !IsFinite(_rotationOffset.y) ||
                !IsFinite(_rotationOffset.z))
            {
                throw new InvalidOperationException(
                    "RotateObjectInteractionAction rotation offset must be finite.");
            }

            Quaternion startRotation = _target.localRotation;
            // Multiplying on the right applies the offset about the target's own axes after its
            // starting rotation, not about the parent's axes.
            Quaternion endRotation =
                startRotation * Quaternion.Euler(_rotationOffset);

            float elapsedTime = 0f;

            while (elapsedTime < _duration)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_target == null)
                {
                    throw new OperationCanceledException(cancellationToken);
                }

                elapsedTime += Time.deltaTime;
                float progress = Mathf.Clamp01(elapsedTime / _duration);

                // Slerp follows the shortest arc between start and end. An offset of 270° about y
                // therefore turns -90°, and an offset of 360° shows no motion at all.
                _target.localRotation = Quaternion.Slerp(
                    startRotation,
                    endRotation,
                    progress);

                // Yields once per step so the following step sees an advanced Time.deltaTime.
                await Task.Yield();
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            // Assigning the end rotation explicitly covers zero duration, where the loop never
            // runs.
            _target.localRotation = endRotation;
        }

        private static bool IsFinite(float value)
        {
            return
                !float.IsNaN(value) &&
                !float.IsInfinity(value);
        }
    }
}
