/*
 * Names the fragment shaders, with blur split into separate vertical and horizontal entries.
 */
using osu.Graphics.OpenGl;

namespace osu.Graphics.Shaders
{
    internal enum OsuFragmentShader
    {
        Texture,
        Colour,
        CircularProgressBar,
        Bloom,
        BlurVertical,
        BlurHorizontal
    }
}
