// Stand-in for the XNA Framework library: the members the client's editor and text renderer call.
namespace Microsoft.Xna.Framework.Graphics
{
    public partial class Texture2D
    {
        /// <summary>
        /// A texture of one mip level; the usage is not kept.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, ResourceUsage usage, SurfaceFormat format)
            : this(graphicsDevice, width, height)
        {
        }
    }
}
