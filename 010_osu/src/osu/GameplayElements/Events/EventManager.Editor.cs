/*
 * What the editor does to a beatmap's events: the shade laid over the background (dark while
 * designing, dimmed while composing or timing), its colour, and a new background picture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.Events
{
    internal partial class EventManager
    {
        internal static readonly pSprite backgroundTexture = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
            Vector2.Zero, 0.01f, true, new Color(0, 0, 0, 120)) { VectorScale = new Vector2(640, 480), UseVectorScale = true };

        internal static void ChangeColour(Color colour)
        {
            backgroundTexture.CurrentColour = new Color(colour.R, colour.G, colour.B, backgroundTexture.CurrentColour.A);
        }

        /// <summary>
        /// A background picture from the beatmap's folder, in place of the one before.
        /// </summary>
        internal void Add(string filename, int time)
        {
            if (backgroundEvent != null)
                Remove(backgroundEvent);
            Add(backgroundEvent = new EventBackground(BeatmapManager.Current.ContainingFolder, filename));
        }
    }
}
