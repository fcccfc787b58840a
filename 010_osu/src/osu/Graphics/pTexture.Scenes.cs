using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics
{
    public partial class pTexture
    {
        /// <summary>
        /// The texture's Direct3D 9 copy (only where D3D draws; null under OpenGL).
        /// </summary>
        internal Texture2D TextureXna;
    }
}
