/*
 * One corner of a textured 2D quad: where it is drawn (window pixels), which point of the texture
 * it shows (0 to 1 across the texture) and its colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.OpenGl;

public struct TexturedVertex2d : IEquatable<TexturedVertex2d>
{
    public Vector2 Position;
    public Vector2 TexturePosition;
    public Color Colour;

    public bool Equals(TexturedVertex2d other)
    {
        return Position == other.Position && TexturePosition == other.TexturePosition && Colour == other.Colour;
    }
}
