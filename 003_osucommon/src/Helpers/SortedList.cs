/*
 * Keeps items in order by inserting each one at its binary-search position.
 */
using System.Collections.Generic;

namespace osu_common.Helpers
{
    public class SortedList<T> : List<T>
    {
        new public void Add(T item)
        {
            int i = base.BinarySearch(item);
            // A negative result is the complement of the insertion index; an equal item goes at
            // the match.
            base.Insert(i < 0 ? ~i : i, item);
        }
    }
}
