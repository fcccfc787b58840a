/*
 * Builds, once and on first use, a vertex declaration that tells the graphics API how to read each
 * ImDrawVert: a two-float position at byte 0, a two-float texture coordinate at 8 and a packed
 * color at 16. The stride comes from sizeof, but the three offsets are fixed and must follow the
 * struct's field layout.
 */
using System.Runtime.CompilerServices;
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework.Graphics;

namespace GeckoEngine.Gui;

public static class DrawVertDeclaration
{
    public static readonly VertexDeclaration Declaration;
    public static readonly int Size;

    static unsafe DrawVertDeclaration()
    {
        Size = sizeof(ImDrawVert);
        Declaration = new VertexDeclaration(
            Size,
            new VertexElement(0, VertexElementFormat.Vector2, VertexElementUsage.Position, 0),
            new VertexElement(8, VertexElementFormat.Vector2, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(16, VertexElementFormat.Color, VertexElementUsage.Color, 0)
        );
    }
}
