/*
 * Timing points sort by their offset, as the editor's timing tools keep them.
 */
using System;

namespace osu.Audio
{
    public partial class ControlPoint : IComparable<ControlPoint>
    {
        public int CompareTo(ControlPoint other)
        {
            return offset.CompareTo(other.offset);
        }
    }
}
