/*
 * Input choices and callbacks: cursor trail styles, replay kinds, and mouse click and wheel
 * delegates that return a bool.
 */
using System;

namespace osu.Input
{
    enum CursorTrailStyle
    {
        Default, SDF, Atrias, Performance, TimeBased, SmoothBlur, BrightBlur, NoBlur, LegacySprite, Disabled
    }

    public delegate bool MouseClickDelegate(object sender, EventArgs e);
    public delegate bool MouseWheelDelegate(object sender, EventArgs e);

    enum ReplayType { Normal, Half, Double, Triple }
}
