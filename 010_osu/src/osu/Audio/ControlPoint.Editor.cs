namespace osu.Audio
{
    public partial class ControlPoint
    {
        /// <summary>
        /// The effects of the section as the .osu file writes them: 1 for kiai time, 8 to leave out the first bar line.
        /// </summary>
        internal int effectFlags => (int)EffectFlags;
    }
}
