/*
 * What the play and results screens draw with beside sprites, the editor's test play, and the window
 * and play field conversions the player uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Primitives;

namespace osu
{
    public partial class GameBase
    {
        internal static readonly LineManager lineManager = new LineManager();

        internal static readonly SpriteFont HitCircleFont = new SpriteFont("Tahoma", 20, true);
        internal static readonly SpriteFont SmallFont = new SpriteFont("Tahoma", 10);
        internal static readonly SpriteFont NormalFont = new SpriteFont("Tahoma", 14);

        /// <summary>
        /// A play started from the editor, from TestTime (ms) of the song on.
        /// </summary>
        internal static bool TestMode;
        internal static int TestTime;

        /// <summary>
        /// The combo a watched replay stream had when watching began.
        /// </summary>
        internal static int ReplayCombo;

        internal static void SetTitle(string title)
        {
            if (Form != null)
                Form.Text = string.IsNullOrEmpty(title) ? "osu!" : "osu! - " + title;
        }

        /// <summary>
        /// A window position in the 512x384 play field's coordinates.
        /// </summary>
        internal static Vector2 DisplayToGamefield(Vector2 display)
        {
            return (display - GamefieldOffsetVector1) / GamefieldRatio;
        }
    }
}
