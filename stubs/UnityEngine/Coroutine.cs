// Stand-in for the Unity engine: coroutines and the instructions they yield, written from what the game's code calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float resumeTime;
        private int endFrame;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            stack.Push(routine);
            Owner = owner;
        }

        internal MonoBehaviour Owner { get; }
        internal object Waiting { get; private set; }
        internal int WaitFrame { get; private set; }
        internal bool IsDone { get; private set; }

        /// <summary>The exception that ended a coroutine no behaviour owns; an owned one's is logged.</summary>
        internal Exception Failure { get; private set; }

        /// <summary>Whether what the coroutine waits for has come.</summary>
        internal bool IsReady()
        {
            bool nextFrame = Time.frameCount > WaitFrame;
            switch (Waiting)
            {
                case WaitForEndOfFrame _:
                    return Time.frameCount >= endFrame;
                case WaitForSeconds _:
                    return nextFrame && Time.time >= resumeTime;
                case AsyncOperation operation:
                    return nextFrame && operation.isDone;
                case Coroutine other:
                    return other.IsDone;
                // WaitForFixedUpdate lands here and resumes on the next frame, while Unity resumes
                // it after the next physics step.
                default:
                    return nextFrame;
            }
        }

        /// <summary>Runs the coroutine up to its next yield; a yielded IEnumerator runs nested until it ends.</summary>
        internal void Step()
        {
            while (stack.Count > 0)
            {
                bool moved;
                try
                {
                    moved = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Stop();
                    if (Owner == null)
                    {
                        Failure = e;
                    }
                    else
                    {
                        Debug.LogException(e);
                    }

                    return;
                }

                if (!moved)
                {
                    stack.Pop();
                    continue;
                }

                var current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }

                Waiting = current;
                WaitFrame = Time.frameCount;
                resumeTime = Time.time + (current as WaitForSeconds)?.Seconds ?? 0f;
                endFrame = EngineLoop.InsideFrameBeforeEnd ? Time.frameCount : Time.frameCount + 1;
                return;
            }

            Stop();
        }

        internal void Stop()
        {
            IsDone = true;
            stack.Clear();
            EngineLoop.Forget(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float until;

        public WaitForSecondsRealtime(float time) => until = Time.realtimeSinceStartup + time;

        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

}
