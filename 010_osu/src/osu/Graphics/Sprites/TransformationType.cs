/*
 * What a transformation changes; one transformation may change several at once.
 */
using System;

namespace osu.Graphics.Sprites
{
    [Flags]
    public enum TransformationType
    {
        None = 0,
        Fade = 1,
        Scale = 2,
        Rotation = 4,
        Movement = 8,
        MovementX = 16,
        MovementY = 32,
        VectorScale = 64,
        Colour = 128,
        ClipRectangle = 256
    }
}
