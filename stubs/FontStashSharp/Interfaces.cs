// Stand-in for the FontStashSharp library: the renderer contracts a host implements to receive glyph quads.
using System.Drawing;
using System.Numerics;

namespace FontStashSharp.Interfaces
{
    public interface ITexture2DManager
    {
        object CreateTexture(int width, int height);

        Point GetTextureSize(object texture);

        /// <summary>
        /// Writes RGBA bytes, row by row, into a part of the texture.
        /// </summary>
        void SetTextureData(object texture, Rectangle bounds, byte[] data);
    }

    public interface IFontStashRenderer2
    {
        ITexture2DManager TextureManager { get; }

        void DrawQuad(object texture,
            ref VertexPositionColorTexture topLeft,
            ref VertexPositionColorTexture topRight,
            ref VertexPositionColorTexture bottomLeft,
            ref VertexPositionColorTexture bottomRight);
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public FSColor Color;
        public Vector2 TextureCoordinate;
    }
}
