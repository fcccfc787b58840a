/*
 * Contract for sprites that show text, covering the text, a changed flag, alignment, and text
 * measurement with the last measured size kept.
 */
using osu.Graphics.Renderers;
using Zallevan.Engine.Graphics.Font;

namespace osu.Graphics.Sprites
{
    public interface ITextSprite
    {
        string Text { get; set; }

        bool TextChanged { get; set; }

        Microsoft.Xna.Framework.Vector2 MeasureText(bool useWindowRatio = false);

        Microsoft.Xna.Framework.Vector2 LastMeasure { get; set; }

        TextAlignment TextAlignment { get; set; }
    }
}
