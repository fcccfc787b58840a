/*
 * What the editor needs of the game window: its menu bar (EditorControl) shown above the game while it runs, the play
 * field's place and size in window pixels with conversions both ways, and a batch for plain coloured
 * lines. The play field lies where gamefield sprites are drawn: 512x384 units, as wide as the width asked
 * of ResizeGamefield (512 of the standard field's 640 unless the editor asks otherwise), centred across the
 * window, with three quarters of the spare height above it.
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
        /// The play field's width in units of the standard field.
        /// </summary>
        private static int gamefieldWidth = GamefieldDefaultWidth;

        /// <summary>
        /// Window pixels per play field unit.
        /// </summary>
        internal static float GamefieldRatio => WindowRatio * gamefieldWidth / GamefieldDefaultWidth;

        /// <summary>
        /// The share of the window's width (and, at 4:3, height) that the play field takes.
        /// </summary>
        internal static float GamefieldRatioWindowIndependent => gamefieldWidth / (float)WindowDefaultWidth;

        internal static int GamefieldWidth => (int)(GamefieldDefaultWidth * GamefieldRatio);
        internal static int GamefieldHeight => (int)(GamefieldDefaultHeight * GamefieldRatio);

        /// <summary>
        /// The window pixel of the play field's top left corner.
        /// </summary>
        internal static Vector2 GamefieldOffsetVector1 => new Vector2((WindowWidth - GamefieldDefaultWidth * GamefieldRatio) / 2, (WindowHeight - GamefieldDefaultHeight * GamefieldRatio) * 3 / 4);

        internal static int WindowVOffset => 0;

        /// <summary>
        /// Puts the editor's menu bar at the top of the window; the game is drawn below it, the window growing
        /// by the bar's height so that the game keeps its size.
        /// </summary>
        internal static void ShowMenu(GameModes.Edit.Editor editor)
        {
            if (Form != null && !Form.Controls.Contains(EditorControl))
                Form.Controls.Add(EditorControl);
            EditorControl.Visible = true;
            if (Form != null && !MenuVisible)
                Form.TopLevelControl.ClientSize = new System.Drawing.Size(WindowWidth, WindowHeight + EditorControl.Height);
            MenuVisible = true;
        }

        internal static void HideMenu()
        {
            if (Form != null && MenuVisible)
                Form.TopLevelControl.ClientSize = new System.Drawing.Size(WindowWidth, WindowHeight);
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
        /// Makes the play field that many units of the standard field wide (512 restores it).
        /// </summary>
        internal static void ResizeGamefield(int width)
        {
            gamefieldWidth = width;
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
