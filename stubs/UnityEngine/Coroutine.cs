// Stand-in for Unity's coroutine types (Unity engine): what a coroutine may yield, and how long it waits for each.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitingFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Wait(object yielded)
        {
            waitingFor = yielded;
            if (yielded is WaitForSeconds w) resumeAt = Time.time + w.seconds;
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int readyFrame;

        public bool isDone
        {
            get { return Time.frameCount >= readyFrame; }
        }

        public float progress
        {
            // Progress here jumps straight from 0 to 1. Unity reports values in between while the
            // operation runs.
            get { return isDone ? 1f : 0f; }
        }
    }
}
