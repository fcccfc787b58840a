/*
 * Abstracts creating an OpenTK graphics context for a requested major and minor version and set of
 * flags.
 */
using OpenTK.Graphics;

namespace osu.Framework.GLControl
{
    internal interface IGLControl
    {
        IGraphicsContext CreateContext(int major, int minor, GraphicsContextFlags flags);
    }
}
