// Plain stand-in for UnityEngine.Events, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        // A copy whose listeners on mapped objects (Instantiate's originals) call the copies instead.
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate d in calls)
            {
                object target = map(d.Target);
                e.calls.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        /// <summary>
        /// Only listeners added by AddListener run here. Unity's UnityEvent also invokes the
        /// persistent listeners set in the Inspector.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray())
            {
                a();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in calls.ToArray())
            {
                a(arg0);
            }
        }
    }
}
