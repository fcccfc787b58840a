/*
 * Names the vertex shaders; Texture2D is member zero and therefore the default.
 */
namespace osu.Graphics.Shaders
{
    internal enum OsuVertexShader
    {
        Texture2D,
        Texture3D,
        Colour,
        CursorTrail,
        Particle,
        Position
    }
}
