/*
 * Result types for interactions: a status with an optional message, and an exception that
 * InteractAsync turns into a Rejected result instead of a Failed one.
 */
using System;

namespace _Project.Develop.Runtime.Gameplay.Interaction
{
    public sealed class InteractionRejectedException : InvalidOperationException
    {
        public InteractionRejectedException(string message) : base(message)
        {
        }
    }

    public readonly struct InteractionResult
    {
        public InteractionStatus Status { get; }
        public bool IsSuccess => Status == InteractionStatus.Success;
        public string FailedMessage { get; }

        /// <summary>
        /// This boolean form maps only to Success or Failed. Use the status constructor for
        /// Unavailable or Rejected.
        /// </summary>
        public InteractionResult(bool isSuccess, string failedMessage = null)
        {
            Status = isSuccess ? InteractionStatus.Success : InteractionStatus.Failed;
            FailedMessage = failedMessage;
        }

        public InteractionResult(InteractionStatus status, string failedMessage = null)
        {
            Status = status;
            FailedMessage = failedMessage;
        }
    }
}
