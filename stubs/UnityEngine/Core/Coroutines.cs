// Stand-in for Unity's coroutine types: yield null (next frame), WaitForSeconds, WaitForEndOfFrame,
// a nested Coroutine or IEnumerator, CustomYieldInstruction (WWW) and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object waitingOn;
        int resumeFrame;
        float resumeTime;
        bool endOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop()
        {
            done = true;
            if (waitingOn is Coroutine child) child.Stop();
        }

        internal bool Ready(bool atEndOfFrame)
        {
            if (endOfFrame) return atEndOfFrame;
            if (atEndOfFrame) return false;
            if (Time.frameCount < resumeFrame) return false;
            switch (waitingOn)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= resumeTime - 1e-4f;
                case Coroutine c: return c.done;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            waitingOn = null;
            endOfFrame = false;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (System.Exception e)
            {
                PlayerLoop.Report(e, owner.GetType().Name + " coroutine");
                more = false;
            }
            if (!more || done)
            {
                done = true;
                return;
            }
            object current = routine.Current;
            resumeFrame = Time.frameCount + 1;
            switch (current)
            {
                case WaitForSeconds w:
                    resumeTime = Time.time + w.seconds;
                    waitingOn = w;
                    break;
                case WaitForEndOfFrame _:
                    endOfFrame = true;
                    break;
                case Coroutine c:
                    waitingOn = c;
                    resumeFrame = 0;
                    break;
                case CustomYieldInstruction cy:
                    waitingOn = cy;
                    break;
                case AsyncOperation op:
                    waitingOn = op;
                    break;
                case IEnumerator nested:
                    waitingOn = owner.StartCoroutine(nested);
                    resumeFrame = 0;
                    break;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation = true;
    }
}
