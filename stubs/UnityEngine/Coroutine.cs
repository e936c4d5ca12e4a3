// Stand-in for the Unity engine: coroutines and the yield instructions they wait on.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Routine, Async, Fixed, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int minFrame;
        internal double until;
        internal Coroutine waitOn, parent;
        internal AsyncOperation op;

        internal Coroutine() { }

        // Runs the body up to its next yield.
        internal void Step()
        {
            if (done) return;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (done) return;
            if (!more) { Finish(); return; }
            object y = routine.Current;
            minFrame = Time.frameCount + 1;
            wait = Wait.Frame;
            if (y is WaitForSeconds ws) { wait = Wait.Seconds; until = Time.t + ws.seconds; }
            else if (y is WaitForFixedUpdate) wait = Wait.Fixed;
            else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
            else if (y is AsyncOperation ao) { wait = Wait.Async; op = ao; }
            else if (y is IEnumerator inner) WaitFor(owner.StartCoroutine(inner));
            else if (y is Coroutine c) WaitFor(c);
        }

        void WaitFor(Coroutine c)
        {
            if (c == null || c.done) return;
            wait = Wait.Routine;
            waitOn = c;
            c.parent = this;
        }

        void Finish()
        {
            done = true;
            Coroutine p = parent;
            if (p != null && !p.done && p.waitOn == this && !p.owner.destroyed) p.Step();
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount >= minFrame;
                case Wait.Seconds: return Time.frameCount >= minFrame && Time.t >= until - 1e-6;
                case Wait.Routine: return waitOn.done;
                case Wait.Async: return op.isDone;
                default: return false;
            }
        }
    }
}
