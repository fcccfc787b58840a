/*
 * Lists the graphics API backends: OpenGL, Vulkan, and Direct3D 11 and 12.
 */
namespace osu
{
    internal enum GraphicsBackend
    {
        OpenGL,
        Vulkan,
        D3D11,
        D3D12
    }
}
