/*
 * Moves a transform back and forth between two world positions, one trip per call. Both positions
 * are fixed on the first call, from the target's position at that moment and _offset. Each call
 * then interpolates from the current position to the opposite end, and the direction flips only
 * after the trip completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Toggles the target between the initial position and the moved position.
    /// </summary>
    public sealed class ToggleMoveInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private float _duration = 1f;

        [SerializeField, Tooltip("World-space offset from the initial position to the moved position.")]
        private Vector3 _offset;

        private Vector3 _initialPosition;
        private Vector3 _movedPosition;
        private bool _isInitialized;
        private bool _isMoved;

        public async Task ExecuteAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleMoveInteractionAction)} requires a target.");
            }

            if (!IsFinite(_duration) || _duration < 0f)
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleMoveInteractionAction)} duration " +
                    "must be finite and non-negative.");
            }

            if (!IsFinite(_offset.x) ||
                !IsFinite(_offset.y) ||
                !IsFinite(_offset.z))
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleMoveInteractionAction)} offset must be finite.");
            }

            // The two ends are cached once. Editing _offset or moving the target after the first
            // call does not change them.
            if (!_isInitialized)
            {
                _initialPosition = _target.position;
                _movedPosition = _initialPosition + _offset;
                _isInitialized = true;
            }

            // The trip starts from the current position, not from a cached end. Example: initial
            // (0,0,0), offset (0,3,0). If the first trip is cancelled at (0,1.5,0), the flag does
            // not flip, so the next call again heads to (0,3,0), starting from (0,1.5,0).
            Vector3 startPosition = _target.position;
            Vector3 endPosition = _isMoved
                ? _initialPosition
                : _movedPosition;

            float elapsedTime = 0f;

            while (elapsedTime < _duration)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (_target == null)
                {
                    throw new OperationCanceledException(cancellationToken);
                }

                elapsedTime += Time.deltaTime;

                float progress = Mathf.Clamp01(
                    elapsedTime / _duration);

                // The full _duration is used even for a partial trip, so resuming from halfway
                // moves at half speed.
                _target.position = Vector3.Lerp(
                    startPosition,
                    endPosition,
                    progress);

                await Task.Yield();
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            _target.position = endPosition;
            // The flag flips only on completion. The throws above leave it unchanged, so an
            // interrupted trip is retried toward the same end.
            _isMoved = !_isMoved;
        }

        private static bool IsFinite(float value)
        {
            return
                !float.IsNaN(value) &&
                !float.IsInfinity(value);
        }
    }
}
