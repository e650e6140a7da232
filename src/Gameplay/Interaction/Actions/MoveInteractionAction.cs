/*
 * Moves a transform in world space from wherever it is when the action starts to that point plus
 * _offset. It interpolates linearly over _duration seconds, one step per await. Cancellation and a
 * destroyed target both end the action with OperationCanceledException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Moves the target by a world-space offset over a configured duration.
    /// </summary>
    public sealed class MoveInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private float _duration = 1f;

        [SerializeField]
        private Vector3 _offset;

        public async Task ExecuteAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new InvalidOperationException("MoveInteractionAction requires a target.");
            }

            // NaN, infinite or negative durations are rejected before any movement. A duration of
            // 0 passes this check, skips the loop and snaps straight to the end.
            if (float.IsNaN(_duration) || float.IsInfinity(_duration) || _duration < 0f)
            {
                throw new InvalidOperationException(
                    "MoveInteractionAction duration must be finite and non-negative.");
            }

            Vector3 startPosition = _target.position;
            Vector3 endPosition = startPosition + _offset;

            float elapsedTime = 0f;

            while (elapsedTime < _duration)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // Unity's overloaded == also treats a destroyed target as null. This check turns
                // destruction partway through the move into a cancellation rather than a null
                // reference failure.
                if (_target == null)
                {
                    throw new OperationCanceledException(cancellationToken);
                }

                // Progress comes from accumulated deltaTime and is clamped to 1. With duration 1
                // and frames of 0.25 s, the steps are 0.25, 0.5, 0.75 and 1.0, and the loop ends
                // once elapsed reaches 1.
                elapsedTime += Time.deltaTime;
                float progress = Mathf.Clamp01(elapsedTime / _duration);

                _target.position = Vector3.Lerp(startPosition, endPosition, progress);

                // Task.Yield lets the rest of the frame run before the next step. Under Unity's
                // synchronization context it resumes on a later player-loop pass, so deltaTime has
                // advanced by then.
                await Task.Yield();
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            // The final assignment puts the target exactly on the end point, whether the loop ran
            // or the duration was zero.
            _target.position = endPosition;
        }
    }
}
