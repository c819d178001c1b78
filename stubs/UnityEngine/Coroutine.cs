// Stand-in for Unity's coroutine types (engine not available here): YieldInstruction, Coroutine,
// WaitForSeconds, AsyncOperation, ResourceRequest, and the scheduler the frame loop (Engine) runs.
// A coroutine runs to its first yield at once. `yield return null` (or any other value) waits one frame,
// WaitForSeconds waits on the engine clock, a Coroutine or IEnumerator waits until that nested routine
// ends (and goes on in the same frame), WWW and AsyncOperation wait until done. An exception ends the
// coroutine (and the ones waiting on it) and is written to stderr, as in Unity.
using System.Collections;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Task task;
        public bool isDone { get { return task == null || task.IsCompleted; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, failed;
        object waitFor;
        double waitUntil;
        int waitFrame;
        Coroutine waitingOn, waiter;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null || !owner.alive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (owner.alive ? owner.name : "") + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        void Advance()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); Finish(true); return; }
                if (done) return;
                if (!more) { Finish(false); return; }
                object y = routine.Current;
                if (y is IEnumerator nested) y = Start(owner, nested);
                if (y is Coroutine child)
                {
                    if (child.failed) { Finish(true); return; }
                    if (child.done) continue;
                    child.waiter = this;
                    waitingOn = child;
                    return;
                }
                waitFor = y;
                waitFrame = Engine.frame + 1;
                if (y is WaitForSeconds w) waitUntil = Engine.clock + w.m_Seconds;
                return;
            }
        }

        void Finish(bool failed)
        {
            done = true;
            this.failed = failed;
            Coroutine w = waiter;
            waiter = null;
            if (w == null || w.done || w.waitingOn != this) return;
            w.waitingOn = null;
            if (failed) w.Finish(true);
            else w.Advance();
        }

        bool Ready
        {
            get
            {
                if (waitingOn != null || Engine.frame < waitFrame) return false;
                if (waitFor is WaitForSeconds) return Engine.clock + 1e-6 >= waitUntil;
                if (waitFor is WWW www) return www.isDone;
                if (waitFor is AsyncOperation op) return op.isDone;
                return true;
            }
        }

        internal static void ResumeDue()
        {
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (!co.done && co.Ready) co.Advance();
            Engine.coroutines.RemoveAll(c => c.done);
        }
    }
}
