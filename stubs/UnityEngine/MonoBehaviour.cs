// Stand-in for the Unity engine: MonoBehaviour, coroutines, yield instructions and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's MonoBehaviour, this one has no StopCoroutine, no StartCoroutine(string,
    /// object) and no IsInvoking.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle: Awake ran, OnEnable ran (without an OnDisable since), Start ran.
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            object[] args;
            MethodInfo m = World.PickMethod(GetType(), methodName, false, null, out args);
            if (m == null)
            {
                World.Report(new MissingMethodException("Coroutine '" + methodName + "' couldn't be started!"));
                return null;
            }
            IEnumerator routine = World.Call(this, m, args) as IEnumerator;
            return Scheduler.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Scheduler.Stop(this, c => true);
        }

        // By name, the parameterless method, in game time; still runs while the object is inactive.
        public void Invoke(string methodName, float time)
        {
            Scheduler.invokes.Add(new Scheduler.InvokeEntry(this, methodName, Time.now + time, 0f, false));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Scheduler.invokes.Add(new Scheduler.InvokeEntry(this, methodName, Time.now + time, repeatRate, true));
        }

        public void CancelInvoke()
        {
            Scheduler.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Scheduler.Cancel(this, methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Returned by LoadLevelAsync; done once the load ran (on a later frame).
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation exposes isDone, progress and allowSceneActivation, but this stub
        /// has none of them; game code can only yield on it, because the flag is internal.
        /// </summary>
        internal bool done;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What the coroutine waits for, and the frame in which it yielded.
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;

        internal Coroutine()
        {
        }
    }

    internal static class Scheduler
    {
        internal sealed class InvokeEntry
        {
            internal readonly MonoBehaviour owner;
            internal readonly string name;
            internal double at;
            internal readonly float rate;
            internal readonly bool repeat;
            internal bool cancelled;

            internal InvokeEntry(MonoBehaviour owner, string name, double at, float rate, bool repeat)
            {
                this.owner = owner;
                this.name = name;
                this.at = at;
                this.rate = rate;
                this.repeat = repeat;
            }
        }

        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void Clear()
        {
            foreach (Coroutine c in running)
                c.done = true;
            running.Clear();
            foreach (InvokeEntry e in invokes)
                e.cancelled = true;
            invokes.Clear();
        }

        // Runs the routine at once up to its first yield, as Unity does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (owner.destroyed || owner.owner == null || !owner.owner.activeInHierarchy)
            {
                World.Report(new InvalidOperationException("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!"));
                return null;
            }
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    break;
                }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    World.Report(ex);
                    co.done = true;
                    break;
                }
                if (co.done)
                    break;
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.waitFrame = World.frame;
                if (y is WaitForSeconds w)
                    co.resumeAt = Time.now + w.seconds;
                return;
            }
            running.Remove(co);
        }

        static bool Alive(Coroutine co)
        {
            MonoBehaviour mb = co.owner;
            if (co.done || mb.destroyed || mb.owner == null || !mb.owner.activeInHierarchy)
            {
                co.done = true;
                return false;
            }
            return true;
        }

        // After Update: null/0 and other values (next frame), WaitForSeconds, AsyncOperation, Coroutine.
        internal static void RunCoroutines()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!Alive(co))
                    continue;
                object w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame || w is WaitForFixedUpdate)
                    ready = false;
                else if (w is Coroutine child)
                    ready = child.done;
                else if (World.frame <= co.waitFrame)
                    ready = false;
                else if (w is WaitForSeconds)
                    ready = Time.Reached(co.resumeAt);
                else if (w is AsyncOperation op)
                    ready = op.done;
                else
                    ready = true;
                if (ready)
                    Advance(co);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void RunFixed()
        {
            foreach (Coroutine co in running.ToArray())
                if (co.wait is WaitForFixedUpdate && World.frame > co.waitFrame && Alive(co))
                    Advance(co);
        }

        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in running.ToArray())
                if (co.wait is WaitForEndOfFrame && Alive(co))
                    Advance(co);
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in running)
                if (ReferenceEquals(co.owner, owner) && match(co))
                    co.done = true;
        }

        internal static void Cancel(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name))
                    e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        // Destroyed behaviours lose their coroutines and invokes.
        internal static void Forget(MonoBehaviour owner)
        {
            Stop(owner, c => true);
            Cancel(owner, null);
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled)
                    continue;
                if (e.owner.destroyed)
                {
                    e.cancelled = true;
                    continue;
                }
                if (!Time.Reached(e.at))
                    continue;
                if (e.repeat)
                    e.at += e.rate > 0f ? e.rate : 0.0;
                else
                    e.cancelled = true;
                object[] args;
                MethodInfo m = World.PickMethod(e.owner.GetType(), e.name, false, null, out args);
                if (m == null || args.Length != 0)
                {
                    World.Report(new MissingMethodException("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called."));
                    continue;
                }
                World.Call(e.owner, m, args);
            }
            invokes.RemoveAll(e => e.cancelled);
        }
    }
}
