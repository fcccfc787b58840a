namespace osu.Audio
{
    public partial class ControlPoint
    {
        /// <summary>
        /// The effects of the section as the .osu file writes them: 1 for kiai time.
        /// </summary>
        internal int effectFlags => kiaiMode ? 1 : 0;
    }
}
