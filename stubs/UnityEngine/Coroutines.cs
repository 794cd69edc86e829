// Stand-in for Unity's coroutines and yield instructions, resumed by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> Predicate;
        public WaitUntil(Func<bool> predicate) { Predicate = predicate; }
        public override bool keepWaiting => !Predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { None, NextFrame, Seconds, FixedUpdate, Custom, Routine }

        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal WaitKind Wait;
        internal int WaitFrame;
        internal float WaitUntilTime;
        internal CustomYieldInstruction WaitCustom;
        internal Coroutine WaitRoutine;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            Owner = owner;
            Stack.Push(root);
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> Running = new List<Coroutine>();

        internal static void Clear() => Running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy || owner.IsDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            Running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine == null || routine.Owner != owner) return;
            Finish(routine, false);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (ReferenceEquals(c.Owner, owner)) Finish(c, false);
            }
        }

        private static void Finish(Coroutine c, bool completed)
        {
            if (c.Done) return;
            c.Done = true;
            Running.Remove(c);
            if (!completed) return;
            foreach (Coroutine waiter in Running.ToArray())
            {
                if (!waiter.Done && waiter.Wait == Coroutine.WaitKind.Routine && waiter.WaitRoutine == c)
                {
                    Advance(waiter);
                }
            }
        }

        /// <summary>Runs the routine up to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine c)
        {
            c.Wait = Coroutine.WaitKind.None;
            while (!c.Done)
            {
                if (c.Owner.IsDestroyed)
                {
                    Finish(c, false);
                    return;
                }
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c, false);
                    return;
                }
                if (c.Done) return;
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        Finish(c, true);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                switch (yielded)
                {
                    case WaitForSeconds wait:
                        c.Wait = Coroutine.WaitKind.Seconds;
                        c.WaitUntilTime = Time.time + wait.Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.Wait = Coroutine.WaitKind.FixedUpdate;
                        return;
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        c.Wait = Coroutine.WaitKind.Custom;
                        c.WaitCustom = custom;
                        return;
                    case Coroutine other:
                        if (other.Done) continue;
                        c.Wait = Coroutine.WaitKind.Routine;
                        c.WaitRoutine = other;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    default:
                        c.Wait = Coroutine.WaitKind.NextFrame;
                        c.WaitFrame = Time.frameCount;
                        return;
                }
            }
        }

        /// <summary>The pass after Update: frame, seconds and custom waits.</summary>
        internal static void RunUpdatePhase()
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (c.Done) continue;
                switch (c.Wait)
                {
                    case Coroutine.WaitKind.NextFrame:
                        if (c.WaitFrame < Time.frameCount) Advance(c);
                        break;
                    case Coroutine.WaitKind.Seconds:
                        if (Time.time >= c.WaitUntilTime - 1E-05f) Advance(c);
                        break;
                    case Coroutine.WaitKind.Custom:
                        if (!c.WaitCustom.keepWaiting) Advance(c);
                        break;
                }
            }
        }

        internal static void RunFixedPhase()
        {
            foreach (Coroutine c in Running.ToArray())
            {
                if (!c.Done && c.Wait == Coroutine.WaitKind.FixedUpdate) Advance(c);
            }
        }
    }
}
