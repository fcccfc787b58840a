using System;
using System.Collections;
using System.Collections.Generic;

namespace osu.Helpers
{
    public static class ListHelper
    {
        public static void ClearAll(List<IList> list)
        {
            if (list == null) return;

            for (int i = 0; i < list.Count; i++)
                list[i]?.Clear();
        }

        private sealed class StableComparer<T> : IComparer<KeyValuePair<int, T>> where T : IComparable<T>
        {
            public int Compare(KeyValuePair<int, T> a, KeyValuePair<int, T> b)
            {
                int comparerResult = a.Value.CompareTo(b.Value);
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

        public static void Swap<T>(List<T> valList, int valIndex, ref T val2)
        {
            T tmp = valList[valIndex];
            valList[valIndex] = val2;
            val2 = tmp;
        }

        public static void Swap<T>(List<T> list1, List<T> list2)
        {
            int i = 0;
            while (i < list1.Count && i < list2.Count)
            {
                T tmp = list1[i];
                list1[i] = list2[i];
                list2[i] = tmp;
                i++;
            }

            if (i < list1.Count)
            {
                while (i < list1.Count)
                {
                    list2.Add(list1[i]);
                    list1.RemoveAt(i);
                }
            }
            else if (i < list2.Count)
            {
                while (i < list2.Count)
                {
                    list1.Add(list2[i]);
                    list2.RemoveAt(i);
                }
            }
        }

        public static void MoveValues<T>(List<T> values, List<T> target)
        {
            target.AddRange(values);
            values.Clear();
        }

        public static void RemoveDuplicateValues<T>(List<T> list1, List<T> list2)
        {
            int valuesRemaining = list2.Count;
            for (int i = 0; i < list1.Count && valuesRemaining > 0; i++)
            {
                if (list2.Remove(list1[i]))
                {
                    valuesRemaining--;
                    list1.RemoveAt(i);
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

                if ((ascending && comparerResult > 0) || (!ascending && comparerResult < 0))
                    return false;
            }

            return true;
        }
    }
}
