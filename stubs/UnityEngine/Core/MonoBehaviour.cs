// Stand-in for the Unity engine's MonoBehaviour (UnityEngine): coroutines, Invoke timers, print.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        sealed class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due, rate;
            internal bool cancelled;
        }

        static readonly List<Timer> timers = new List<Timer>();

        public Coroutine StartCoroutine(IEnumerator routine) => CoroutineRunner.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => CoroutineRunner.Stop(routine);

        // Invoke timers run on scaled time, after the coroutines in each frame.
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (Engine.FindMethod(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            timers.Add(new Timer { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName = null) => timers.FindAll(t => Mine(t, methodName)).ForEach(t => t.cancelled = true);
        bool Mine(Timer t, string methodName) => (object)t.owner == this && !t.cancelled && (methodName == null || t.method == methodName);

        internal static void ClearTimers() => timers.Clear();

        internal static void RunTimers()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.cancelled || !t.owner || Time.time < t.due)
                {
                    t.cancelled |= !t.owner;
                    continue;
                }
                t.cancelled = t.rate < 0f;
                t.due += t.rate > 0f ? t.rate : Time.deltaTime;
                Engine.CallMessage(t.owner, Engine.FindMethod(t.owner.GetType(), t.method, 0), null);
            }
            timers.RemoveAll(t => t.cancelled);
        }
    }
}
