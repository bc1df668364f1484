// Plain stand-in for Unity's UnityEngine.Pool.ObjectPool, written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
        readonly Stack<T> pooled = new Stack<T>();
        readonly Func<T> create;
        readonly Action<T> onGet, onRelease, onDestroy;
        readonly int maxSize;

        /// <summary>
        /// collectionCheck is ignored, so releasing an item twice goes unnoticed here, while Unity
        /// throws when the check is on.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null,
            Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            create = createFunc;
            onGet = actionOnGet;
            onRelease = actionOnRelease;
            onDestroy = actionOnDestroy;
            this.maxSize = maxSize;
        }

        public T Get()
        {
            T item = pooled.Count == 0 ? create() : pooled.Pop();
            onGet?.Invoke(item);
            return item;
        }

        // Kept for reuse unless maxSize items already wait in the pool.
        public void Release(T item)
        {
            onRelease?.Invoke(item);
            if (pooled.Count < maxSize)
            {
                pooled.Push(item);
            }
            else
            {
                onDestroy?.Invoke(item);
            }
        }
    }
}
