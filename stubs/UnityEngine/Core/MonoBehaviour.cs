// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): coroutines, Invoke timers, print.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // Coroutines

        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            return CoroutineRunner.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(routine);

        public void StopCoroutine(IEnumerator routine) => CoroutineRunner.StopAll(this, c => c.routine == routine);

        public void StopCoroutine(string methodName) => CoroutineRunner.StopAll(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => CoroutineRunner.StopAll(this);

        // Invoke

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal float rate;
            internal bool cancelled;
        }

        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => AddInvoke(methodName, time, repeatRate);

        void AddInvoke(string methodName, float time, float rate)
        {
            if (Engine.FindMethod(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { owner = this, method = methodName, due = Time.time + time, rate = rate });
        }

        public void CancelInvoke()
        {
            foreach (InvokeEntry e in invokes)
            {
                e.cancelled |= e.owner == (object)this;
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeEntry e in invokes)
            {
                e.cancelled |= e.owner == (object)this && e.method == methodName;
            }
            invokes.RemoveAll(e => e.cancelled);
        }

        public bool IsInvoking() => invokes.Exists(e => e.owner == (object)this && !e.cancelled);

        public bool IsInvoking(string methodName) => invokes.Exists(e => e.owner == (object)this && !e.cancelled && e.method == methodName);

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled)
                {
                    continue;
                }
                if (!Alive(e.owner))
                {
                    e.cancelled = true;
                    continue;
                }
                if (Time.time < e.due)
                {
                    continue;
                }
                if (e.rate < 0f)
                {
                    e.cancelled = true;
                }
                else
                {
                    e.due += e.rate > 0f ? e.rate : Time.deltaTime;
                }
                Engine.CallMessage(e.owner, Engine.FindMethod(e.owner.GetType(), e.method, 0), null);
            }
            invokes.RemoveAll(x => x.cancelled);
        }
    }
}
