/*
 * A value that is worked out again by its updater only when the cached copy is older than the
 * given number of milliseconds.
 */
using System.Diagnostics;

namespace osu.Framework
{
    internal class CachedProperty<T>
    {
        public delegate TValue PropertyUpdater<TValue>();

        private readonly PropertyUpdater<T> updater;
        private readonly int cacheMilliseconds;
        private readonly Stopwatch age = new Stopwatch();
        private T value;

        public CachedProperty(PropertyUpdater<T> updater, int cacheMilliseconds, T initialValue)
        {
            this.updater = updater;
            this.cacheMilliseconds = cacheMilliseconds;
            value = initialValue;
            age.Start();
        }

        public T Value
        {
            get
            {
                if (age.ElapsedMilliseconds >= cacheMilliseconds)
                {
                    value = updater();
                    age.Restart();
                }

                return value;
            }
        }

        public static implicit operator T(CachedProperty<T> property) => property.Value;
    }
}
