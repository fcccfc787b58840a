namespace osu.Graphics.Sprites
{
    public partial class SpriteManager
    {
        /// <summary>
        /// Set by the painter on the managers that hold its canvas, layers and showcase.
        /// </summary>
        internal bool pointScalingHack;
    }
}
