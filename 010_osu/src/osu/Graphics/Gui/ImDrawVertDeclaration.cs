/*
 * Shared GUI vertex layout and size, which stay null and 0 until assigned.
 */
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Gui
{
    public static class ImDrawVertDeclaration
    {
        public static VertexDeclaration Declaration;
        public static int Size;
    }
}
