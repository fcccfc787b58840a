/*
 * Inter-process message flags, where 1 | 2 = 3 means both, and an edge-based rectangle.
 */
using System;

namespace osu.Helpers
{
    [Flags]
    public enum IPCMessage { ReprocessDatabase = 1, NewMatchData = 2 }

    public struct RectStruct
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
}
