using System.Collections.Generic;

namespace GeckoEngine.Helpers;

public static class ExtensionMethods
{
    /// <summary>
    /// Needs the list already sorted. If no equal item is found, ~index gives the insertion point.
    /// For example, adding 4 to [1,3,5] inserts at 2.
    /// </summary>
    public static int AddInPlace<T>(this List<T> list, T item)
    {
        int index = list.BinarySearch(item);
        if (index < 0)
            index = ~index;

        list.Insert(index, item);
        return index;
    }
}
