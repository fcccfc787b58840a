/*
 * Sprite settings the status overlay sets: a looping sprite, and text drawn at the window's own size or at the field's.
 */
namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Set on sprites whose transformations loop; looping transformations are kept, so the sprite is too.
        /// </summary>
        internal bool IsLoopable;
    }

    public partial class pText
    {
        /// <summary>
        /// Whether the text is rendered at the window's size rather than the standard field's.
        /// </summary>
        internal bool TextRenderSpecific;
    }
}
