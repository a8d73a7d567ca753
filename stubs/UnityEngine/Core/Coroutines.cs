// Stand-in for the Unity engine's coroutine types (UnityEngine): Coroutine, yield instructions, AsyncOperation, and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs each coroutine as a stack of enumerators: Start steps the routine at once to its first
    /// yield, the frame loop resumes it when its wait is met, and a yielded IEnumerator runs inline
    /// on the same stack until it finishes.
    /// </summary>
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
        internal int lastFrame;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Unlike Unity's AsyncOperation, this class has no progress, priority or completed event, and
    /// isDone turns true only through Complete.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation Complete()
        {
            isDone = true;
            return this;
        }
    }

    static class CoroutineRunner
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        // Runs the routine at once up to its first yield, like the engine.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null)
            {
                co.done = true;
                running.Remove(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner) => running.FindAll(co => (object)co.owner == owner).ForEach(Stop);

        static void Step(Coroutine co)
        {
            co.lastFrame = Engine.frameId;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Stop(co);
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (cur is Coroutine other && other.done)
                {
                    continue;
                }
                co.resumeAt = cur is WaitForSeconds w ? Time.time + w.seconds : 0f;
                co.waitingOn = cur;
                return;
            }
        }

        static bool Ready(Coroutine co) => co.waitingOn switch
        {
            WaitForSeconds _ => Time.time >= co.resumeAt,
            Coroutine c => c.done,
            AsyncOperation op => op.isDone,
            WaitForEndOfFrame _ => false,
            _ => true,
        };

        // Resumes the coroutines whose wait is over (not twice in a frame); at end of frame, those waiting for it.
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!co.owner || !co.owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                bool go = false;
                try
                {
                    go = endOfFrame ? co.waitingOn is WaitForEndOfFrame : co.lastFrame != Engine.frameId && Ready(co);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                }
                if (go)
                {
                    Step(co);
                }
            }
        }
    }
}
