using osu_common;

namespace osu.Online
{
    internal static class LazerApiExtensions
    {
        /// <summary>
        /// The ruleset name the web API v2 uses for a play mode.
        /// </summary>
        internal static string LazerApiString(this PlayModes mode)
        {
            switch (mode)
            {
                case PlayModes.Taiko:
                    return "taiko";
                case PlayModes.CatchTheBeat:
                    return "fruits";
                case PlayModes.OsuMania:
                    return "mania";
                default:
                    return "osu";
            }
        }
    }
}
