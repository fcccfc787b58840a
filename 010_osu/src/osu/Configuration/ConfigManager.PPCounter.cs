/*
 * The setting typed by the pp counter's own enum: the corner it is shown in.
 */
using osu.Graphics;
using osu.Helpers;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static Bindable<PPCounterPosition> sPPCounterPosition = PPCounterPosition.TopRight;
    }
}
