/*
 * Declares an input handler signature that returns bool, and input priorities numbered explicitly
 * from Lowest = 0 to Highest = 8, and the kinds of event an InputTarget binds.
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

    /// <summary>
    /// The kinds of event an InputTarget keeps a list of handlers for.
    /// </summary>
    enum InputEventType
    {
    }
}
