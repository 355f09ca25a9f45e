// Part of the stand-in for the Unity engine: a running coroutine, stepped once a frame by the
// player loop; it waits on what it yields (null, WaitForSeconds, a nested routine, a Coroutine,
// a CustomYieldInstruction such as WaitUntil or WWW, which is stepped as a nested routine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;

        internal readonly IEnumerator Routine;

        internal bool Done { get; private set; }

        internal Coroutine(IEnumerator routine)
        {
            Routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            Done = true;
            stack.Clear();
        }

        internal void Step()
        {
            while (!Done)
            {
                if (IsWaiting())
                {
                    return;
                }
                waitingOn = null;
                if (stack.Count == 0)
                {
                    Done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                // Stopped during its own step (its object deactivated), it ends there, as in Unity.
                if (Done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                {
                    waitingOn = new WaitUntilTime(wait.seconds);
                }
                else if (yielded is Coroutine other)
                {
                    waitingOn = other;
                }
                else
                {
                    // Any other yield waits until a later frame, since the step is skipped while
                    // Time.frameCount is at most the frame saved here. That includes
                    // WaitForEndOfFrame, which Unity resumes at the end of the same frame.
                    waitingOn = Time.frameCount;
                }
                return;
            }
        }

        private bool IsWaiting()
        {
            switch (waitingOn)
            {
                case null:
                    return false;
                case int frame:
                    return Time.frameCount <= frame;
                case WaitUntilTime until:
                    return until.keepWaiting;
                case Coroutine other:
                    return !other.Done;
                default:
                    return false;
            }
        }

        private sealed class WaitUntilTime
        {
            private readonly float end;

            public WaitUntilTime(float seconds)
            {
                end = Time.time + seconds;
            }

            public bool keepWaiting
            {
                get { return Time.time < end; }
            }
        }
    }
}
