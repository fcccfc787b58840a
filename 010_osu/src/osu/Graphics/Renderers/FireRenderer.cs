/*
 * Stand-in for the combo fire renderer: the shader effect is not rebuilt here, so nothing is drawn.
 */
using osu_common;

namespace osu.Graphics.Renderers
{
    internal class FireRenderer
    {
        internal void Draw(float height, PlayModes mode)
        {
        }
    }
}
