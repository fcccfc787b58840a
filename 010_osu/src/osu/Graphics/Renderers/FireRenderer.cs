/*
 * Stand-in for the combo fire renderer: the shader effect is not rebuilt here, so nothing is drawn.
 */
using osu_common;

namespace osu.Graphics.Renderers
{
    internal class FireRenderer
    {
        /// <summary>
        /// Whether the effect can be shown on this machine; without its shader it cannot.
        /// </summary>
        internal bool Initialize()
        {
            return false;
        }

        internal void Draw(float height, PlayModes mode)
        {
        }

        internal void Draw(float height)
        {
            Draw(height, PlayModes.Osu);
        }

        internal void Dispose()
        {
        }
    }
}
