/*
 * Static helpers that change the lists passed to them in place. StableSort is the exception: it
 * leaves its input alone and returns a new array. The order and equality checks only read their
 * lists, and no helper keeps state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace osu.Helpers
{
    public static class ListHelper
    {
        public static void ClearAll(List<IList> list)
        {
            // A null outer list is ignored, and null entries are skipped.
            if (list == null) return;

            for (int i = 0; i < list.Count; i++)
                list[i]?.Clear();
        }

        private sealed class StableComparer<T> : IComparer<KeyValuePair<int, T>> where T : IComparable<T>
        {
            public int Compare(KeyValuePair<int, T> a, KeyValuePair<int, T> b)
            {
                int comparerResult = a.Value.CompareTo(b.Value);
                // Equal values fall back to their original index, so ties keep their input order,
                // which Array.Sort alone does not promise.
                return comparerResult == 0 ? a.Key.CompareTo(b.Key) : comparerResult;
            }
        }

        public static T[] StableSort<T>(IList<T> values) where T : IComparable<T>
        {
            // Configure the stable sorting helper list
            var helperList = new KeyValuePair<int, T>[values.Count];
            for (int i = 0; i < values.Count; i++)
                helperList[i] = new KeyValuePair<int, T>(i, values[i]);

            var outputArray = new T[values.Count];
            values.CopyTo(outputArray, 0);

            // Sorts the keys and reorders the copy in step with them. Example: [b1, a, b2], where
            // b1 equals b2, gives [a, b1, b2].
            Array.Sort(helperList, outputArray, new StableComparer<T>());
            return outputArray;
        }

        /// <summary>
        /// True when both lists hold equal items in the same order.
        /// </summary>
        public static bool CompareTo<T>(this List<T> list, List<T> other)
        {
            if (list.Count != other.Count)
                return false;
            for (int i = 0; i < list.Count; i++)
                if (!EqualityComparer<T>.Default.Equals(list[i], other[i]))
                    return false;
            return true;
        }

        public static void Swap<T>(List<T> list, int index, ref T value)
        {
            // After the swap, the caller's value holds the element that was at index.
            T tmp = list[index];
            list[index] = value;
            value = tmp;
        }

        public static void Swap<T>(List<T> first, List<T> second)
        {
            int i = 0;
            // Swaps the shared prefix, then moves the longer list's tail onto the shorter one.
            // Example: [1,2,3] and [9] become [9] and [1,2,3].
            while (i < first.Count && i < second.Count)
            {
                T tmp = first[i];
                first[i] = second[i];
                second[i] = tmp;
                i++;
            }

            if (i < first.Count)
            {
                while (i < first.Count)
                {
                    second.Add(first[i]);
                    // RemoveAt shifts the next item into slot i, so i stays put.
                    first.RemoveAt(i);
                }
            }
            else if (i < second.Count)
            {
                while (i < second.Count)
                {
                    first.Add(second[i]);
                    second.RemoveAt(i);
                }
            }
        }

        public static void MoveValues<T>(List<T> values, List<T> target)
        {
            target.AddRange(values);
            values.Clear();
        }

        public static void RemoveDuplicateValues<T>(List<T> first, List<T> second)
        {
            int valuesRemaining = second.Count;
            // Each match removes one occurrence from both lists, and i-- revisits the shifted
            // slot. The loop stops once second runs out. Example: [1,2,2] and [2] become [1,2] and
            // [].
            for (int i = 0; i < first.Count && valuesRemaining > 0; i++)
            {
                if (second.Remove(first[i]))
                {
                    valuesRemaining--;
                    first.RemoveAt(i);
                    i--;
                }
            }
        }

        public static bool IsSorted<T>(IList<T> values, bool ascending) where T : IComparable<T>
        {
            int n = values.Count;
            for (int i = 1; i < n; i++)
            {
                T curr = values[i - 1];
                int comparerResult = curr.CompareTo(values[i]);

                // Equal neighbours pass in either direction, and lists with fewer than two items
                // count as sorted.
                if ((ascending && comparerResult > 0) || (!ascending && comparerResult < 0))
                    return false;
            }

            return true;
        }
    }
}
