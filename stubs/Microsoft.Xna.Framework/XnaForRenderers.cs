// Stand-in for the XNA 3.1 library (Microsoft.Xna.Framework.Graphics): the Direct3D 9 members that the frosted
// slider and the SDF cursor trail renderers name on their Direct3D path. Only OpenGL runs on this machine, so they
// keep the state set on them and draw nothing.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum BlendFunction
    {
        Add,
        Max
    }

    public class IndexBuffer : GraphicsResource
    {
        private Array data;

        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, ResourceUsage usage)
        {
            GraphicsDevice = graphicsDevice;
        }

        public void SetData<T>(T[] data) where T : struct => this.data = data.Clone() as Array;
    }

    public class VertexShader : GraphicsResource
    {
    }

    public class PixelShader : GraphicsResource
    {
    }

    public partial class RenderState
    {
        public Blend SourceBlend { get; set; } = Blend.SourceAlpha;
        public BlendFunction BlendFunction { get; set; }
    }

    public partial class GraphicsDevice
    {
        public IndexBuffer Indices { get; set; }
        public VertexShader VertexShader { get; set; }
        public PixelShader PixelShader { get; set; }
        public Rectangle ScissorRectangle { get; set; }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount)
        {
        }
    }

    public partial class SpriteBatch : IDisposable
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Dispose()
        {
        }
    }
}
