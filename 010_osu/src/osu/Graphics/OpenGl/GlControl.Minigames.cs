using OpenTK.Graphics.OpenGL;

namespace osu.Graphics.OpenGl;

internal static partial class GlControl
{
    /// <summary>
    /// Faces are culled (read from GL, for the model viewer's state log).
    /// </summary>
    internal static bool CullFace => GL.IsEnabled(EnableCap.CullFace);

    internal static bool DepthTest => GL.IsEnabled(EnableCap.DepthTest);

    /// <summary>
    /// All four colour channels are written.
    /// </summary>
    internal static bool ColourMask
    {
        get
        {
            bool[] mask = new bool[4];
            GL.GetBoolean(GetPName.ColorWritemask, mask);
            return mask[0] && mask[1] && mask[2] && mask[3];
        }
    }
}
