namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Takes the sprite out of drawing and input until Show.
        /// </summary>
        internal void Hide() => Bypass = true;

        internal void Show() => Bypass = false;
    }
}
