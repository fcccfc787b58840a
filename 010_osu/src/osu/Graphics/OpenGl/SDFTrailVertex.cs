/*
 * Describes one trail vertex so an array of these structs can be fed to GL as interleaved
 * attributes. Field offsets and the stride are measured once from the struct's real layout. Bind
 * points attributes 0 to 4 at Position, Colour, TexturePosition, Time and Extent in that order, so
 * a shader's attribute locations must follow the same numbering.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace osu.Graphics.OpenGl;

public struct SDFTrailVertex : IEquatable<SDFTrailVertex>
{
    public Vector2 Position;
    public Color Colour;
    public Vector2 TexturePosition;
    public float Time;
    public float Extent;

    private static readonly IntPtr positionOffset      = Marshal.OffsetOf(typeof(SDFTrailVertex), nameof(Position));
    private static readonly IntPtr colourOffset        = Marshal.OffsetOf(typeof(SDFTrailVertex), nameof(Colour));
    private static readonly IntPtr texturePositionOffset = Marshal.OffsetOf(typeof(SDFTrailVertex), nameof(TexturePosition));
    private static readonly IntPtr timeOffset          = Marshal.OffsetOf(typeof(SDFTrailVertex), nameof(Time));
    private static readonly IntPtr extentOffset        = Marshal.OffsetOf(typeof(SDFTrailVertex), nameof(Extent));
    public static readonly int Stride = BlittableValueType.StrideOf(default(SDFTrailVertex));

    public bool Equals(SDFTrailVertex other)
    {
        return Position.Equals(other.Position)
            && TexturePosition.Equals(other.TexturePosition)
            && Colour.Equals(other.Colour)
            && Time.Equals(other.Time)
            && Extent.Equals(other.Extent);
    }

    public static void Bind()
    {
        for (int i = 0; i < 5; i++)
            GL.EnableVertexAttribArray(i);
        // GL records each pointer against the array buffer bound at that moment, so the trail's
        // vertex buffer must be bound before Bind runs.
        GL.VertexAttribPointer(0, 2, VertexAttribPointerType.Float, false, Stride, positionOffset);
        // Colour is read as four normalised unsigned bytes, so a channel of 255 reaches the shader
        // as 1.0.
        GL.VertexAttribPointer(1, 4, VertexAttribPointerType.UnsignedByte, true, Stride, colourOffset);
        GL.VertexAttribPointer(2, 2, VertexAttribPointerType.Float, false, Stride, texturePositionOffset);
        GL.VertexAttribPointer(3, 1, VertexAttribPointerType.Float, false, Stride, timeOffset);
        GL.VertexAttribPointer(4, 1, VertexAttribPointerType.Float, false, Stride, extentOffset);
    }
}
