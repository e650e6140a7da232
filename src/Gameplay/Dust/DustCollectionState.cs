/*
 * Shared flag for whether dust is being collected and of which kind. Started and Stopped fire only
 * on a change of state, so per-tick Begin and End calls raise each event once per run of
 * collecting. NotifyDepleted only forwards the kind to its listeners.
 */
using System;

namespace _Project.Develop.Runtime.Gameplay.Dust
{
    public sealed class DustCollectionState
    {
        public event Action Started;
        public event Action Stopped;
        public event Action<DustKind> SourceDepleted;

        public bool IsCollecting { get; private set; }
        public DustKind Kind { get; private set; }

        public void Begin(DustKind kind)
        {
            // Kind is updated even while already collecting, so switching to a source of another
            // kind is reflected without a second Started event.
            Kind = kind;
            if (IsCollecting) return;
            IsCollecting = true;
            Started?.Invoke();
        }

        public void End()
        {
            if (!IsCollecting) return;
            IsCollecting = false;
            Stopped?.Invoke();
        }

        public void NotifyDepleted(DustKind kind) => SourceDepleted?.Invoke(kind);
    }
}
