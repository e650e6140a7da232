// Stand-in for Unity's core module (UnityEngine): coroutines and the yield instructions the game uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal Func<bool> Waiting;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until = -1f;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f)
                    _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until)
                    return true;
                _until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>Runs each coroutine up to its next yield, then once a frame resumes those whose wait is over.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static void Reset() => _running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine)
        {
            if (coroutine == null)
                return;
            coroutine.Done = true;
            _running.Remove(coroutine);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine) => Stop(_running.FirstOrDefault(c => c.Owner == owner && c.Routine == routine));

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _running.Where(c => ReferenceEquals(c.Owner, owner)).ToList())
                Stop(coroutine);
        }

        internal static void Resume()
        {
            foreach (Coroutine coroutine in _running.ToList())
            {
                if (coroutine.Done)
                    continue;
                if (coroutine.Owner._destroyed || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    Stop(coroutine);
                    continue;
                }
                if (coroutine.Waiting == null || !coroutine.Waiting())
                    Advance(coroutine);
            }
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.Waiting = null;
            while (coroutine.Stack.Count > 0 && !coroutine.Done)
            {
                IEnumerator top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Stop(coroutine);
                    return;
                }
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    continue;
                }

                int frame = Time.frameCount;
                switch (top.Current)
                {
                    case CustomYieldInstruction custom:
                        coroutine.Waiting = () => custom.keepWaiting;
                        return;
                    case IEnumerator nested:
                        coroutine.Stack.Push(nested);
                        continue;
                    case Coroutine other:
                        coroutine.Waiting = () => !other.Done;
                        return;
                    case WaitForSeconds wait:
                        float until = Time.time + wait.Seconds;
                        coroutine.Waiting = () => Time.time < until;
                        return;
                    case AsyncOperation operation:
                        coroutine.Waiting = () => !operation.isDone;
                        return;
                    default:
                        // WaitForEndOfFrame, WaitForFixedUpdate, null and any other value land
                        // here and resume on the next frame's Resume, unlike Unity, which resumes
                        // WaitForEndOfFrame later in the same frame and WaitForFixedUpdate after
                        // the next physics step.
                        coroutine.Waiting = () => Time.frameCount == frame;
                        return;
                }
            }
            coroutine.Done = true;
            _running.Remove(coroutine);
        }
    }
}
