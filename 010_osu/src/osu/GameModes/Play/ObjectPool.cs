/*
 * Keeps up to maxSize spare instances on a stack for reuse. Get pops one or creates a new one
 * through the factory; Return pushes one back unless the pool is full. Every stack access happens
 * under one private lock.
 */
using System;
using System.Collections.Generic;
using osu_common;

namespace osu.GameModes.Play
{
    public class ObjectPool<T> where T : class
    {
        private readonly Stack<T> pool;
        private readonly int maxSize;
        private readonly Func<T> factory;
        private readonly object lockObject = new object();

        /// <summary>
        /// Without a factory, Activator.CreateInstance&lt;T&gt; is used, which needs a public
        /// parameterless constructor and throws otherwise.
        /// </summary>
        public ObjectPool(int maxSize, Func<T> factory = null)
        {
            this.maxSize = maxSize;
            this.pool = new Stack<T>(maxSize);
            this.factory = factory ?? (() => Activator.CreateInstance<T>());
        }

        public T Get()
        {
            lock (lockObject)
            {
                if (pool.Count > 0)
                {
                    return pool.Pop();
                }
            }

            // The factory runs outside the lock, so a slow constructor does not block Return or
            // Count on other threads.
            return factory();
        }

        public void Return(T item)
        {
            // Null is ignored. Returning the same instance twice stores it twice, so later Get
            // calls could hand it out twice.
            if (item == null) return;

            lock (lockObject)
            {
                // Items returned once the pool is full are simply dropped, not kept.
                if (pool.Count < maxSize)
                {
                    pool.Push(item);
                }
            }
        }

        public void Clear()
        {
            lock (lockObject)
            {
                pool.Clear();
            }
        }

        /// <summary>
        /// A snapshot that can change as soon as the lock is released.
        /// </summary>
        public int Count
        {
            get
            {
                lock (lockObject)
                {
                    return pool.Count;
                }
            }
        }
    }
}
