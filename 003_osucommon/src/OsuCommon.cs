namespace osu_common
{
    public static class OsuCommon
    {
        /// <summary>
        /// Whether bancho packets are sent compressed; the connector in use decides.
        /// </summary>
        public static bool UseCompression;
    }
}
