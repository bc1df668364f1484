// Plain stand-in for UnityEngine's MonoBehaviour and its coroutines, written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Runs at once up to the first yield; the rest runs in each frame's coroutine pass.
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
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        internal double wake;
        internal object wait;

        // WaitForSeconds counts scaled time; anything else yielded waits a frame (or until done).
        internal bool Ready => Time.frameCount >= frame && Time.t >= wake - 1e-5 && !(wait is Coroutine c && !c.done) && !(wait is AsyncOperation op && !op.isDone);

        // Steps the innermost routine until it yields; a yielded IEnumerator runs nested.
        internal void Advance()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                }
                catch (System.Exception e)
                {
                    EngineHost.LogException(e);
                    break;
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
