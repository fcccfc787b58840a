/*
 * Members of newer .NET collections, Math and LINQ that .NET Framework lacks.
 */
using System.Collections.Concurrent;
using System.Linq;

namespace System.Collections.Generic
{
    internal static class CollectionExtensions
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }

        public static bool TryDequeue<T>(this Queue<T> queue, out T result)
        {
            bool any = queue.Count > 0;
            result = any ? queue.Dequeue() : default;
            return any;
        }

        public static void Clear<T>(this ConcurrentQueue<T> queue)
        {
            while (queue.TryDequeue(out _))
            {
            }
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> pairs) =>
            Enumerable.ToDictionary(pairs, p => p.Key, p => p.Value);

        extension(Math)
        {
            public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        }
    }
}
