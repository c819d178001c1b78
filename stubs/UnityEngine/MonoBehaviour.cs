// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here): coroutines, Invoke, print,
// and the lifecycle flags the frame loop (Engine) uses. Message methods are found by reflection.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }

        // Tolerates a routine that is unknown, finished or null.
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (ReferenceEquals(co.owner, this) && co.routine == routine) co.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (ReferenceEquals(co.owner, this)) co.done = true;
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        public static void print(object message) { Debug.Log(message); }

        // Awake once, then OnEnable if enabled and active.
        internal void Wake(System.Collections.Generic.List<MonoBehaviour> woken)
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
                if (woken != null) woken.Add(this);
            }
            if (enabled && !enabledCalled && alive && gameObject.activeInHierarchy)
            {
                enabledCalled = true;
                Engine.Send(this, "OnEnable");
            }
        }

        // The object became inactive: OnDisable, and its coroutines end.
        internal void Sleep()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Engine.Send(this, "OnDisable");
            }
            StopAllCoroutines();
        }
    }
}
