/*
 * The setting typed by the menu bar renderer's own enum.
 */
using osu.Graphics.Renderers;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static CrossMenuBarBackgroundRenderer.CrossMenuBarRendererD3DFallback sUseCrossMenuBarRendererD3DFallback = CrossMenuBarBackgroundRenderer.CrossMenuBarRendererD3DFallback.NotChecked;
    }
}
