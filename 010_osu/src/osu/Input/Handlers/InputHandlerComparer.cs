/*
 * Sorts input handlers by descending Priority, because h2 is compared against h1.
 */
using System.Collections.Generic;

namespace osu.Input.Handlers
{
    internal sealed class InputHandlerComparer : IComparer<InputHandler>
    {
        public int Compare(InputHandler h1, InputHandler h2)
        {
            return h2.Priority.CompareTo(h1.Priority);
        }
    }
}
