/*
 * Declares an input handler signature that returns bool, and input priorities numbered explicitly
 * from Lowest = 0 to Highest = 8.
 */
using System;

namespace osu.Input
{
    public delegate bool InputHandlerDelegate(Object sender, EventArgs e);

    enum InputTargetPriority
    {
        Lowest = 0,
        Volume = 1,
        Default = 2,
        Options = 3,
        Chat = 4,
        Dialog = 5,
        Online = 6,
        AltOverrides = 7,
        Highest = 8
    }
}
