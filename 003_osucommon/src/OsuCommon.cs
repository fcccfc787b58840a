namespace osu_common
{
    public static class OsuCommon
    {
        /// <summary>
        /// Whether bancho packets are sent compressed; the connector in use decides.
        /// </summary>
        public static bool UseCompression;

        /// <summary>
        /// The name a mode is shown under.
        /// </summary>
        public static string PlayModeString(PlayModes mode)
        {
            switch (mode)
            {
                case PlayModes.Taiko:
                    return "osu!taiko";
                case PlayModes.CatchTheBeat:
                    return "osu!catch";
                case PlayModes.OsuMania:
                    return "osu!mania";
                default:
                    return "osu!";
            }
        }
    }
}
