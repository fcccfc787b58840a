/*
 * Holds a start time, a repeat count and a list of transformations; the constructor sets both
 * numbers and leaves the list empty.
 */
using System.Collections.Generic;

namespace osu.Graphics.Sprites
{
    class Loop
    {
        internal int StartTime;
        internal int LoopCount = 1;
        internal List<Transformation> Transformations = new List<Transformation>();
        internal string tag;

        internal Loop(int startTime, int loopCount)
        {
            LoopCount = loopCount;
            StartTime = startTime;
        }
    }
}
