/*
 * Adding to a list that is kept sorted: the item goes after every item that does not sort after it.
 */
using System.Collections.Generic;

namespace System.ExtensionMethods
{
    internal static class ListExtensions
    {
        internal static void AddInPlace<T>(this List<T> list, T item) where T : IComparable<T>
        {
            int index = list.Count;
            while (index > 0 && list[index - 1].CompareTo(item) > 0)
                index--;
            list.Insert(index, item);
        }
    }
}
