using osu.Graphics.Sprites;

namespace osu.GameModes
{
    internal partial class Menu
    {
        /// <summary>
        /// Shrinks the text a point at a time from the start size until it fits the width, down to the smallest size.
        /// </summary>
        internal static void FitTextToWidth(pText text, float maxWidth, float startSize, float minSize)
        {
            text.TextSize = startSize;
            while (text.TextSize > minSize && text.MeasureText().X > maxWidth)
                text.TextSize--;
        }
    }
}
