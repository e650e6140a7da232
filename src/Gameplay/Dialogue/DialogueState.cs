/*
 * Holds at most one active dialogue. PlayAsync checks and copies the lines, publishes them and
 * awaits a completion source. Advance past the last line completes the dialogue normally. Close,
 * Dispose or the cancellation token complete it as canceled, so the awaiting caller gets an
 * OperationCanceledException. IsActive depends only on whether a completion source is stored.
 * Changed fires on start, on each step and on every clear.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace _Project.Develop.Runtime.Gameplay.Dialogue
{
    public sealed class DialogueState : IDisposable
    {
        private DialogueLine[] _lines;
        private int _index;
        private TaskCompletionSource<bool> _completion;

        public event Action Changed;

        public bool IsActive => _completion != null;
        public bool BlocksGameplay { get; private set; }
        public Transform Source { get; private set; }
        public bool TracksSource { get; private set; }
        public DialogueLine Current => IsActive ? _lines[_index] : default;
        public int StartedFrame { get; private set; }

        public async Task PlayAsync(IReadOnlyList<DialogueLine> lines, bool blocksGameplay,
            Transform source, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Only one dialogue at a time. The check runs before any field changes, so a rejected
            // call leaves the running dialogue untouched.
            if (IsActive) throw new InvalidOperationException("A dialogue is already active.");
            if (lines == null || lines.Count == 0) throw new ArgumentException("Dialogue requires lines.");
            // The lines are copied so later changes to the caller's list cannot alter the
            // dialogue. Every line is checked before any state is set.
            var copy = new DialogueLine[lines.Count];
            for (var i = 0; i < copy.Length; i++)
            {
                if (string.IsNullOrWhiteSpace(lines[i].Text))
                    throw new ArgumentException("Dialogue contains an empty line.");
                copy[i] = lines[i];
            }

            // Continuations run asynchronously, so code after the caller's await does not run
            // inside Advance or Close. Those methods clear the state first and then complete the
            // task.
            var completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _lines = copy;
            _index = 0;
            _completion = completion;
            BlocksGameplay = blocksGameplay;
            Source = source;
            TracksSource = source != null;
            StartedFrame = Time.frameCount;
            try
            {
                Changed?.Invoke();
                // Token cancellation completes the task as canceled. The registration is disposed
                // when the await ends.
                using var registration = cancellationToken.Register(() => completion.TrySetCanceled());
                await completion.Task;
            }
            finally
            {
                // After Advance or Close the field is already null, so Clear does not run twice. A
                // dialogue started while this continuation was pending has a different completion
                // source and is not wiped. Token cancellation leaves the state set, so it is
                // cleared here.
                if (_completion == completion) Clear();
            }
        }

        public void Advance()
        {
            if (!IsActive) return;
            if (_index + 1 < _lines.Length)
            {
                _index++;
                Changed?.Invoke();
                return;
            }
            // The field is read before Clear nulls it. Listeners and continuations then see an
            // inactive state before the result is set.
            var completion = _completion;
            Clear();
            completion.TrySetResult(true);
        }

        public void Close()
        {
            if (!IsActive) return;
            var completion = _completion;
            Clear();
            completion.TrySetCanceled();
        }

        private void Clear()
        {
            _completion = null;
            _lines = null;
            _index = 0;
            BlocksGameplay = false;
            Source = null;
            TracksSource = false;
            Changed?.Invoke();
        }

        /// <summary>
        /// Disposing cancels any active dialogue the same way Close does.
        /// </summary>
        public void Dispose() => Close();
    }
}
