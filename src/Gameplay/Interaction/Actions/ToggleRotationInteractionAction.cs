/*
 * Opens and closes a transform by toggling its local rotation between a closed pose and an open
 * pose, one swing per call. The closed pose is the local rotation at the first call, and the open
 * pose is that rotation with _rotationOffset applied in local axes. Each call turns from the
 * current rotation to whichever pose is opposite the stored state, over _duration seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using _Project.Develop.Runtime.Gameplay.Interaction.Core;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Interaction.Actions
{
    /// <summary>
    /// Toggles the target between the initial local rotation and its open rotation.
    /// </summary>
    public sealed class ToggleRotationInteractionAction : MonoBehaviour, IInteractionAction
    {
        [SerializeField]
        private Transform _target;

        [SerializeField]
        private float _duration = 1f;

        [SerializeField, Tooltip(
            "Local rotation offset from the initial closed pose to the open pose.")]
        private Vector3 _rotationOffset =
            new Vector3(0f, 90f, 0f);

        private Quaternion _closedRotation;
        private Quaternion _openRotation;
        private bool _isInitialized;
        private bool _isOpen;

        public async Task ExecuteAsync(
            InteractionContext context,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleRotationInteractionAction)} requires a target.");
            }

            if (!IsFinite(_duration) || _duration < 0f)
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleRotationInteractionAction)} duration " +
                    "must be finite and non-negative.");
            }

            if (!IsFinite(_rotationOffset.x) ||
                !IsFinite(_rotationOffset.y) ||
                !IsFinite(_rotationOffset.z))
            {
                throw new InvalidOperationException(
                    $"{nameof(ToggleRotationInteractionAction)} " +
                    "rotation offset must be finite.");
            }

            // The two poses are captured once. Later edits to the offset or to the target's
            // rotation do not move them.
            if (!_isInitialized)
            {
                _closedRotation = _target.localRotation;

                // The default offset of (0, 90, 0) gives an open pose turned 90° about the
                // target's own y axis.
                _openRotation =
                    _closedRotation * Quaternion.Euler(_rotationOffset);

                _isInitialized = true;
            }

            // Starting from the current rotation lets a swing that was cancelled partway pick up
            // where it stopped. _isOpen did not flip, so the destination stays the same.
            Quaternion startRotation = _target.localRotation;

            Quaternion endRotation = _isOpen
                ? _closedRotation
                : _openRotation;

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

                // Slerp takes the shortest arc, so offsets above 180° swing the short way. A 270°
                // offset opens by turning -90°.
                _target.localRotation = Quaternion.Slerp(
                    startRotation,
                    endRotation,
                    progress);

                await Task.Yield();
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (_target == null)
            {
                throw new OperationCanceledException(cancellationToken);
            }

            _target.localRotation = endRotation;
            // The state flips only after a completed swing, so a cancellation or a destroyed
            // target leaves it unchanged.
            _isOpen = !_isOpen;
        }

        private static bool IsFinite(float value)
        {
            return
                !float.IsNaN(value) &&
                !float.IsInfinity(value);
        }
    }
}
