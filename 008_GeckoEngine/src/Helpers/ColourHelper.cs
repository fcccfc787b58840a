/*
 * Converts colors between System.Drawing, the XNA-style Color struct and float vectors, and
 * derives lighter, darker or blended colors. Every method is a pure conversion except BgraToRgba,
 * which rewrites a pixel buffer in place.
 */
using System;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GeckoEngine.Helpers;

public static partial class ColourHelper
{
    [MethodImpl((MethodImplOptions)512)] // AggressiveOptimization
    public static unsafe void BgraToRgba(byte* dPtr, int length)
    {
        // length counts bytes, and the loop steps four bytes per pixel. The int store lays bytes
        // out lowest first on little-endian hardware, which swaps bytes 0 and 2: B,G,R,A of
        // 10,20,30,255 becomes 30,20,10,255.
        byte* ptr = dPtr, end = dPtr + length;
        for (; ptr < end; ptr += 4)
        {
            *(int*) ptr = ptr[2] | (ptr[1] << 8) | (*ptr << 16) | (ptr[3] << 24);
        }
    }
    
    /// <summary>
    /// System.Drawing's FromArgb takes alpha first, so the channels are reordered rather than
    /// passed straight through.
    /// </summary>
    public static Color Convert(Microsoft.Xna.Framework.Graphics.Color c) => Color.FromArgb(c.A, c.R, c.G, c.B);

    public static Microsoft.Xna.Framework.Graphics.Color Convert(Color c)
        => new Microsoft.Xna.Framework.Graphics.Color(c.R, c.G, c.B, c.A);

    public static Vector4 ToVec4(this Color c) => new Vector4(c.R / 255.0f, c.G / 255.0f, c.B / 255.0f, c.A / 255.0f);
    /// <summary>
    /// Scales each component by 255 and truncates, so 0.5 gives 127. FromArgb throws
    /// ArgumentException if any product falls outside 0 to 255. The Vector3 form below sets alpha
    /// to 255.
    /// </summary>
    public static Color ToColour(this Vector4 vec) => Color.FromArgb((int) (vec.W * 255.0f), (int) (vec.X * 255.0f), (int) (vec.Y * 255.0f), (int) (vec.Z * 255.0f));
    public static Vector3 ToVec3(this Color c) => new Vector3(c.R / 255.0f, c.G / 255.0f, c.B / 255.0f);
    public static Color ToColour(this Vector3 vec) => Color.FromArgb((int) (vec.X * 255.0f), (int) (vec.Y * 255.0f), (int) (vec.Z * 255.0f));
    /// <summary>
    /// Multiplies each channel by 1 + amount and caps it at 255, leaving alpha unchanged. For
    /// example, R 100 with amount 0.5 gives 150, and R 200 gives 255.
    /// </summary>
    public static Microsoft.Xna.Framework.Graphics.Color Lighten(Microsoft.Xna.Framework.Graphics.Color color, float amount) => new Microsoft.Xna.Framework.Graphics.Color((byte) Math.Min(255, color.R * (1f + amount)), (byte) Math.Min(255, color.G * (1f + amount)), (byte) Math.Min(255, color.B * (1f + amount)), color.A);
    public static Microsoft.Xna.Framework.Graphics.Color LightenStrong(Microsoft.Xna.Framework.Graphics.Color color, float amount)
    {
        // The amount is halved, then it both scales the channels by an extra quarter of the
        // original and adds a flat offset toward white. For amount 0.4, fN is 0.1 and fA is 0.2,
        // so R 100 becomes 110 + 51 = 161.
        amount *= 0.5f;
        
        float fN = amount * 0.5f;
        float fA = amount;
        
        return new Microsoft.Xna.Framework.Graphics.Color((byte)Math.Min(255, color.R * (1f + fN) + 255 * fA), (byte) Math.Min(255, color.G * (1f + fN) + 255 * fA), (byte) Math.Min(255, color.B * (1f + fN) + 255 * fA), color.A);
    }
    /// <summary>
    /// Scales each channel by 1 - amount, so amount 0.25 turns 200 into 150. The cap only limits
    /// the upper end.
    /// </summary>
    public static Microsoft.Xna.Framework.Graphics.Color Darken(this Microsoft.Xna.Framework.Graphics.Color color, float amount) => new Microsoft.Xna.Framework.Graphics.Color((byte) Math.Min(255, color.R * (1f - amount)), (byte) Math.Min(255, color.G * (1f - amount)), (byte) Math.Min(255, color.B * (1f - amount)), color.A);
    public static Microsoft.Xna.Framework.Graphics.Color ColourLerp(Microsoft.Xna.Framework.Graphics.Color first, Microsoft.Xna.Framework.Graphics.Color second, float weight)
    {
        // Each channel is interpolated separately, and the byte cast truncates the result, so 0 to
        // 255 at weight 0.5 gives 127.
        return new Microsoft.Xna.Framework.Graphics.Color((byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.R, second.R, weight), (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.G, second.G, weight), (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.B, second.B, weight), (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.A, second.A, weight));
    }

    public static Color ColourLerp(Color first, Color second, float weight)
        => Color.FromArgb
        (
            (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.A, second.A, weight),
            (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.R, second.R, weight),
            (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.G, second.G, weight),
            (byte) Microsoft.Xna.Framework.MathHelper.Lerp(first.B, second.B, weight)
        );
}
