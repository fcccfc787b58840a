/*
 * A List that adds no locking of its own; callers share the public Lock object to guard access.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public sealed class pLockedList<T> : List<T>
    {
        public object Lock = new object();
    }
}
