/*
 * Holds a link's target URL and the span of text it covers, given as a start index and a length.
 */
using System;
using System.Runtime.InteropServices;

namespace osu_common.Helpers
{
    [ComVisible(false)]
    public sealed class Link
    {
        public Link(string url, int startIndex, int length)
        {
            Url = url;
            Index = startIndex;
            Length = length;
        }
        public string Url;
        public int Index;
        public int Length;
    }
}
