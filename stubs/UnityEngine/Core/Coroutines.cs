// Stand-in for the Unity engine's coroutine types (UnityEngine): Coroutine, yield instructions, AsyncOperation, and their scheduler.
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
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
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

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                {
                    until = Time.unscaledTime + waitTime;
                }
                if (Time.unscaledTime < until)
                {
                    return true;
                }
                until = -1f;
                return false;
            }
        }

        public override void Reset() => until = -1f;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) => this.predicate = predicate;

        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;

        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    Engine.Guard(() => value(this));
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            var h = completedHandlers;
            completedHandlers = null;
            if (h != null)
            {
                Engine.Guard(() => h(this));
            }
        }

        internal static AsyncOperation Done()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    static class CoroutineRunner
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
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
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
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

        internal static void StopAll(MonoBehaviour owner, Func<Coroutine, bool> match = null)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == (object)owner && (match == null || match(co)))
                {
                    Stop(co);
                }
            }
        }

        static void Step(Coroutine co)
        {
            co.lastFrame = Engine.frameId;
            co.waitingOn = null;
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
                        return;
                    }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (cur is Coroutine other && other.done)
                {
                    continue;
                }
                if (cur is WaitForSeconds w)
                {
                    co.resumeAt = Time.time + w.seconds;
                }
                co.waitingOn = cur ?? co;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time >= co.resumeAt;
                case Coroutine c when c != co:
                    return c.done;
                case CustomYieldInstruction cy:
                    return !cy.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case WaitForEndOfFrame _:
                    return false;
                default:
                    return true;
            }
        }

        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                bool eof = co.waitingOn is WaitForEndOfFrame;
                if (endOfFrame ? eof : (co.lastFrame != Engine.frameId && Guarded(co)))
                {
                    Step(co);
                }
            }
        }

        static bool Guarded(Coroutine co)
        {
            try
            {
                return Ready(co);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop(co);
                return false;
            }
        }
    }
}
