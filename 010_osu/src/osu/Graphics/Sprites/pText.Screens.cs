namespace osu.Graphics.Sprites
{
    public partial class pText
    {
        /// <summary>
        /// A text whose texture is handed to the DynamicSpriteCache when it is rendered, so it can be given up while unused.
        /// </summary>
        internal bool aggressiveCleanup;
    }
}
