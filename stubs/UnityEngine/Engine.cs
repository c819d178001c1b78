// Stand-in for Unity's player loop (engine not available here): the frame loop that the host drives.
//
// Host API:
//   Engine.FrameTime                      seconds one frame adds to the clock (default 0.1)
//   Engine.Reset()                        destroys every object (no callbacks), clears coroutines, tweens,
//                                         Invokes and pending Destroys, sets the clock to 0, forgets PlayerPrefs
//   Engine.Step()                         one frame, see below
//   Engine.RunFor(float seconds)          Steps until that much simulated time has passed
//   Engine.RunUntil(Func<bool>, float)    Steps until the condition holds (true) or maxSeconds passed (false)
//
// Scene load: until the first Step after Reset (or after start) the engine is loading a scene, as Unity
// does when it reads a scene file: AddComponent, SetActive and Instantiate only record. The first Step
// runs Awake and OnEnable on every active object in creation order, then sends OnApplicationPause(false)
// to those same components (after all their Awakes, before Start), as Unity does once at scene start.
// OnApplicationPause is sent at no other time. After that, Awake/OnEnable/OnDisable run at once, as in Unity
// (AddComponent on an active object, SetActive, SetParent, Instantiate, enabled).
//
// Step: waits (real time, at most 10 s) for HTTP requests still in flight, so a request takes no simulated
// time; advances the clock by FrameTime; Start for components not yet started; Update; resumes coroutines
// whose wait is over; LateUpdate; DOTween tweens whose time is up; due Invokes; pending Destroys.
// Exceptions thrown by game code called from here are written to stderr and the frame goes on, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime { get; set; } = 0.1f;

        internal static double clock;
        internal static int frame;
        internal static bool loading = true;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Task> http = new List<Task>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        class Invocation { public MonoBehaviour target; public string method; public double due; }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            foreach (Coroutine co in coroutines) co.done = true;
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            lock (http) http.Clear();
            clock = 0;
            frame = 0;
            loading = true;
            PlayerPrefs.Unload();
            Input.Reset();
        }

        public static void Step()
        {
            Task[] pending;
            lock (http) { http.RemoveAll(t => t.IsCompleted); pending = http.ToArray(); }
            if (pending.Length > 0) Task.WaitAll(pending, TimeSpan.FromSeconds(10));

            frame++;
            clock += FrameTime;
            if (loading) LoadScene();

            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (mb.alive && mb.awoken && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    object result;
                    if (Send(mb, "Start", new object[0], out result) && result is System.Collections.IEnumerator routine)
                        mb.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.alive && mb.isActiveAndEnabled) Send(mb, "Update");

            Coroutine.ResumeDue();

            foreach (MonoBehaviour mb in all)
                if (mb.started && mb.alive && mb.isActiveAndEnabled) Send(mb, "LateUpdate");

            DG.Tweening.DOTween.Update();

            foreach (Invocation inv in invokes.ToArray())
            {
                if (clock + 1e-6 < inv.due) continue;
                invokes.Remove(inv);
                if (inv.target.alive) Send(inv.target, inv.method);
            }

            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object o in doomed) DestroyNow(o);

            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => !b.alive);
        }

        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-6);
            for (int i = 0; i < frames; i++) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 60)
        {
            if (condition()) return true;
            double end = clock + maxSeconds - 1e-6;
            while (clock < end)
            {
                Step();
                if (condition()) return true;
            }
            return false;
        }

        static void LoadScene()
        {
            loading = false;
            List<MonoBehaviour> woken = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.activeSelf) go.Activate(woken);
            foreach (MonoBehaviour mb in woken)
                if (mb.alive && mb.gameObject.activeInHierarchy) Send(mb, "OnApplicationPause", new object[] { false });
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, due = clock + delay });
        }

        internal static void DestroyLater(Object o)
        {
            if (!ReferenceEquals(o, null)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go) go.DestroyTree();
            else if (o is Component c) c.DestroyComponent();
            else o.destroyed = true;
        }

        internal static void TrackHttp(Task task)
        {
            lock (http) http.Add(task);
        }

        internal static bool Send(MonoBehaviour mb, string name, params object[] args)
        {
            object result;
            return Send(mb, name, args, out result);
        }

        // Calls the message method (private ones too, the most derived one) if the component has it.
        internal static bool Send(MonoBehaviour mb, string name, object[] args, out object result)
        {
            result = null;
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            try { result = m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
            methods[key] = found;
            return found;
        }
    }
}
