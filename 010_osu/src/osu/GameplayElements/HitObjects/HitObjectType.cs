/*
 * The kind of a hit object as the .osu file's type bits give it, with the new-combo bit.
 */
using System;

namespace osu.GameplayElements.HitObjects
{
    [Flags]
    public enum HitObjectType
    {
        Normal = 1,
        Circle = Normal,
        Slider = 2,
        NewCombo = 4,
        Spinner = 8,
        Hold = 128
    }
}
