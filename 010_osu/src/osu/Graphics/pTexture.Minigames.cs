using osu.Graphics.DirectX11;

namespace osu.Graphics
{
    public partial class pTexture
    {
        /// <summary>
        /// The texture's DirectX 11 copy (only where DX11 draws; null under OpenGL).
        /// </summary>
        internal Dx11Texture TextureDx11;
    }
}
