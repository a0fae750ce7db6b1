// Stand-in for the engine's coroutines: Coroutine, YieldInstruction, WaitForSeconds,
// CustomYieldInstruction, AsyncOperation, and the scheduler that resumes them once per frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of the objects a coroutine can yield to wait on.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once this much game time has passed (at least one frame later).</summary>
    public sealed class WaitForSeconds : YieldInstruction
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
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>A running coroutine; yield it to wait until it finishes.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _waitOn;
        internal int _waitFrame = -1;
        internal double _waitUntil;
        internal bool _finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _stack.Push(routine);
        }
    }

    /// <summary>Resumes coroutines: null waits a frame, WaitForSeconds waits game time, AsyncOperation,
    /// CustomYieldInstruction (WWW) and Coroutine wait until done, a nested IEnumerator runs first.</summary>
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
            foreach (Coroutine co in _running) co._finished = true;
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
                if (!IsReady(co)) return;
                co._waitOn = null;
                co._waitFrame = -1;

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
                if (co._finished) return;
                if (!moved)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0) co._finished = true;
                    continue;
                }

                object yielded = top.Current;
                switch (yielded)
                {
                    case IEnumerator nested:
                        co._stack.Push(nested);
                        break;
                    case WaitForSeconds wait:
                        co._waitOn = wait;
                        co._waitFrame = EngineHost.frameCount;
                        co._waitUntil = Time.timeAsDouble + wait._seconds;
                        break;
                    case Coroutine _:
                    case CustomYieldInstruction _:
                    case AsyncOperation _:
                        co._waitOn = yielded;
                        break;
                    default:
                        co._waitFrame = EngineHost.frameCount;
                        break;
                }
            }
        }

        private static bool IsReady(Coroutine co)
        {
            switch (co._waitOn)
            {
                case WaitForSeconds _:
                    return EngineHost.frameCount > co._waitFrame && Time.timeAsDouble >= co._waitUntil - 1e-6;
                case Coroutine other:
                    return other._finished;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return co._waitFrame < 0 || EngineHost.frameCount > co._waitFrame;
            }
        }
    }
}
