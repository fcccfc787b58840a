/*
 * Whether the text is asked to render smoothed. The text renderer smooths every text it renders, so the
 * setting is kept and marks the text for rendering again, but does not change the look.
 */
namespace osu.Graphics.Sprites
{
    public partial class pText
    {
        private bool textAa = true;

        internal bool TextAa { get => textAa; set => set(ref textAa, value); }
    }
}
