/*
 * What the editor needs of the game window: its menu bar (EditorControl) shown above the game while it runs, the play
 * field's place and size in window pixels with conversions both ways, and a batch for plain coloured
 * lines. The play field lies where gamefield sprites are drawn: 512x384 units, centred across the
 * standard field, with three quarters of the spare height above it.
 */
using System.IO;
using Microsoft.Xna.Framework;
using osu.Forms.Editor;
using osu.Graphics.Primitives;

namespace osu
{
    public partial class GameBase
    {
        internal static EditorControl EditorControl;
        internal static bool MenuVisible;

        internal const int GamefieldDefaultWidth = 512;
        internal const int GamefieldDefaultHeight = 384;

        internal static readonly PrimitiveBatch primitiveBatch = new PrimitiveBatch();

        internal static Game Game => Instance;

        /// <summary>
        /// Window pixels per play field unit.
        /// </summary>
        internal static float GamefieldRatio => WindowRatio;

        internal static float GamefieldRatioWindowIndependent => GamefieldDefaultHeight / 480f;

        internal static int GamefieldWidth => (int)(GamefieldDefaultWidth * GamefieldRatio);
        internal static int GamefieldHeight => (int)(GamefieldDefaultHeight * GamefieldRatio);

        /// <summary>
        /// The window pixel of the play field's top left corner.
        /// </summary>
        internal static Vector2 GamefieldOffsetVector1 => new Vector2(WindowWidth / 2f - 256 * WindowRatio, 72 * WindowRatio);

        internal static int WindowVOffset => 0;

        /// <summary>
        /// Puts the editor's menu bar at the top of the window; the game is drawn below it.
        /// </summary>
        internal static void ShowMenu(GameModes.Edit.Editor editor)
        {
            MenuVisible = true;
            if (Form != null && !Form.Controls.Contains(EditorControl))
                Form.Controls.Add(EditorControl);
            EditorControl.Visible = true;
        }

        internal static void HideMenu()
        {
            MenuVisible = false;
            if (EditorControl != null)
                EditorControl.Visible = false;
        }

        /// <summary>
        /// The height of the window taken by the editor's menu bar.
        /// </summary>
        internal static int MenuHeight => MenuVisible && EditorControl != null ? EditorControl.Height : 0;

        /// <summary>
        /// The top left corner of the game's view in the window's client area, below the menu bar.
        /// </summary>
        internal static Point ViewportOffset => new Point(0, MenuHeight);

        /// <summary>
        /// The play field keeps the sprites' size; a width other than the default is kept for the grid only.
        /// </summary>
        internal static void ResizeGamefield(int width)
        {
        }

        internal static Vector2 WindowRatioApply(Vector2 standard)
        {
            return standard * WindowRatio;
        }

        internal static Vector2 GamefieldToDisplay(Vector2 gamefield)
        {
            return gamefield * GamefieldRatio + GamefieldOffsetVector1;
        }

        internal static float GamefieldToDisplayX(float x) => x * GamefieldRatio + GamefieldOffsetVector1.X;
        internal static float GamefieldToDisplayY(float y) => y * GamefieldRatio + GamefieldOffsetVector1.Y;

        internal static int DisplayToGamefieldX(float x) => (int)((x - GamefieldOffsetVector1.X) / GamefieldRatio);
        internal static int DisplayToGamefieldY(float y) => (int)((y - GamefieldOffsetVector1.Y) / GamefieldRatio);

        internal static bool IsInGamefield(Vector2 gamefield)
        {
            return gamefield.X >= 0 && gamefield.Y >= 0 && gamefield.X <= GamefieldDefaultWidth && gamefield.Y <= GamefieldDefaultHeight;
        }

        internal static bool IsDisplayInGamefield(Vector2 display)
        {
            return IsInGamefield(new Vector2(DisplayToGamefieldX(display.X), DisplayToGamefieldY(display.Y)));
        }

        /// <summary>
        /// A name with the characters Windows does not allow in file names left out.
        /// </summary>
        internal static string WindowsFilenameStrip(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                name = name.Replace(c.ToString(), string.Empty);
            return name;
        }
    }
}
