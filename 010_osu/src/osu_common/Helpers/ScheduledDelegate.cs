/*
 * A schedulable unit of work: a delegate with a wait time, an optional repeat interval and a
 * cancellation flag, ordered by wait time.
 */
using System;
using System.Runtime.InteropServices;

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public sealed class ScheduledDelegate : IComparable<ScheduledDelegate>
    {
        public VoidDelegate Task;

        bool m_Cancelled;
        public bool Cancelled { get { return m_Cancelled; } private set { m_Cancelled = value; } }

        public long WaitTime;
        public int RepeatInterval;

        public ScheduledDelegate(VoidDelegate task, long waitTime, int repeatInterval = 0)
        {
            WaitTime = waitTime;
            RepeatInterval = repeatInterval;
            Task = task;
        }

        public void Cancel()
        {
            // Cancelling only sets the flag; the task is kept, so whatever runs it must check
            // Cancelled.
            Cancelled = true;
        }

        public int CompareTo(ScheduledDelegate other)
        {
            // Equal wait times return -1 rather than 0, so no two delegates ever compare as equal.
            if (WaitTime == other.WaitTime)
                return -1;
            return WaitTime.CompareTo(other.WaitTime);
        }
    }
}
