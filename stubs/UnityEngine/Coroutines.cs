// Stand-in for the engine's coroutines: Coroutine, WaitForSeconds, CustomYieldInstruction,
// AsyncOperation, and the scheduler that resumes them once per frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Resumes the coroutine once this much game time has passed (at least one frame later).</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>A yieldable object that keeps the coroutine waiting while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>A background operation (scene load); a coroutine yielding it resumes once isDone.</summary>
    public class AsyncOperation
    {
        internal bool isDone;
    }

    /// <summary>A running coroutine.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        /// <summary>What the routine waits for; null when it may run on now.</summary>
        internal Func<bool> _ready;
        internal bool _finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>Resumes coroutines: null waits a frame, WaitForSeconds waits game time, AsyncOperation
    /// and CustomYieldInstruction (WWW) wait until done, a nested IEnumerator runs first.</summary>
    internal static class CoroutineScheduler
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            _running.Add(co);
            Step(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in _running)
            {
                if (ReferenceEquals(co._owner, owner)) co._finished = true;
            }
        }

        internal static void Clear()
        {
            _running.Clear();
        }

        internal static void Advance()
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (!co._finished) Step(co);
            }
            _running.RemoveAll(co => co._finished);
        }

        private static void Step(Coroutine co)
        {
            while (!co._finished)
            {
                if (co._owner._isDestroyed || !co._owner._gameObject.activeInHierarchy)
                {
                    co._finished = true;
                    return;
                }
                if (co._ready != null && !co._ready()) return;
                co._ready = null;

                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co._finished = true;
                    return;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._finished = true;
                    continue;
                }

                int frame = EngineHost.frameCount;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        break;
                    case WaitForSeconds wait:
                        double until = Time.timeAsDouble + wait._seconds;
                        co._ready = () => EngineHost.frameCount > frame && Time.timeAsDouble >= until - 1e-6;
                        break;
                    case CustomYieldInstruction custom:
                        co._ready = () => !custom.keepWaiting;
                        break;
                    case AsyncOperation op:
                        co._ready = () => op.isDone;
                        break;
                    default:
                        co._ready = () => EngineHost.frameCount > frame;
                        break;
                }
            }
        }
    }
}
