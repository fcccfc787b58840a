/*
 * Stand-in for the bloom shader renderer: the shader effect is not rebuilt here, so it reports itself
 * unsupported and callers turn the setting back off.
 */
namespace osu.Graphics.Renderers
{
    internal static class BloomRenderer
    {
        internal static bool Initialize()
        {
            return false;
        }
    }
}
