// Plain stand-in for UnityEngine's MonoBehaviour and its coroutines, written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs at once up to the first yield; the rest runs in the frame's coroutine pass.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            EngineHost.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine) => routine.done = true;
        public void StopCoroutine(IEnumerator routine) => EngineHost.coroutines.ForEach(c => c.done |= c.first == routine);
        public void StopAllCoroutines() => EngineHost.coroutines.ForEach(c => c.done |= c.owner == this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0.9f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal IEnumerator first;
        internal bool done;
        internal int frame;
        internal double wake;
        internal object wait;

        internal bool Ready => Time.frameCount >= frame && Time.t >= wake - 1e-5 &&
            !(wait is Coroutine c && !c.done) && !(wait is AsyncOperation op && !op.isDone);

        // Steps the innermost routine until something is yielded; nested IEnumerators run inside.
        internal void Advance()
        {
            first ??= stack.Peek();
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    EngineHost.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator inner)
                {
                    stack.Push(inner);
                    continue;
                }
                wake = wait is WaitForSeconds w ? Time.t + w.seconds : 0;
                frame = Time.frameCount + 1;
                return;
            }
            done = true;
        }
    }
}
