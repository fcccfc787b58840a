/*
 * The editor's slider curve setting, typed by the slider's curve types.
 */
using osu.GameplayElements.HitObjects;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static CurveTypes sSliderCurveType = CurveTypes.Bezier;
    }
}
