/*
 * Build names, folders, font faces, form colours and tips. The branch and commit come from
 * ThisAssembly; the folders sit beside the executable.
 */
using System;
using System.Drawing;
using System.IO;

namespace osu.Constants
{
    internal static class General
    {
        internal const string ZALLEVAN_BRANCH = ThisAssembly.Git.Branch;
        internal const string ZALLEVAN_BUILD_NAME = "RetroGecko " + ThisAssembly.Git.Branch + "-" + ThisAssembly.Git.Commit;
        internal static readonly string BUILD_NAME = "b" + ThisAssembly.Git.CommitDate.Substring(0, 10).Replace("-", "");

        /// <summary>
        /// Empty for a release build; a test build names itself here and keeps its own data files.
        /// </summary>
        internal const string SUBVERSION = "";

        /// <summary>
        /// The key of the client's own .osz2 packages (OszContainer takes 8 bytes).
        /// </summary>
        internal static readonly byte[] OSU_KEY = { 0x52, 0x65, 0x74, 0x72, 0x6f, 0x47, 0x65, 0x6b };

        internal static readonly string exeDirectory = AppDomain.CurrentDomain.BaseDirectory;
        internal static readonly string assetsDirectory = Path.Combine(exeDirectory, "Assets");
        internal static readonly string backgroundsDirectory = Path.Combine(exeDirectory, "Backgrounds");
        internal static readonly string fontsDirectory = Path.Combine(exeDirectory, "fonts");
        internal static readonly string rendererDirectory = Path.Combine(exeDirectory, "Renderer");
        internal static readonly string wikiDirectory = Path.Combine(exeDirectory, "Wiki");

        internal static readonly Color darkModeBackground = Color.FromArgb(32, 32, 32);
        internal static readonly Color darkModeBackgroundItem = Color.FromArgb(51, 51, 51);

        internal const string FONT_FACE_NEW_DEFAULT = "Aller Light";
        internal const string FONT_FACE_NEW_DEFAULT_NORMAL = "Aller";
        internal const string FONT_FACE_NEW_DEFAULT_BOLD = "Aller Bold";
        internal const string FONT_FACE_EXO_BLACK = "Exo Black";
        internal const string FONT_FACE_EXO_BLACKITALIC = "Exo Black Italic";
        internal const string FONT_FACE_EXO_BOLD = "Exo Bold";
        internal const string FONT_FACE_EXO_BOLDITALIC = "Exo Bold Italic";
        internal const string FONT_FACE_EXO_EXTRABOLD = "Exo ExtraBold";
        internal const string FONT_FACE_EXO_EXTRABOLDITALIC = "Exo ExtraBold Italic";
        internal const string FONT_FACE_EXO_EXTRALIGHT = "Exo ExtraLight";
        internal const string FONT_FACE_EXO_EXTRALIGHTITALIC = "Exo ExtraLight Italic";
        internal const string FONT_FACE_EXO_ITALIC = "Exo Italic";
        internal const string FONT_FACE_EXO_LIGHT = "Exo Light";
        internal const string FONT_FACE_EXO_LIGHTITALIC = "Exo Light Italic";
        internal const string FONT_FACE_EXO_MEDIUM = "Exo Medium";
        internal const string FONT_FACE_EXO_MEDIUMITALIC = "Exo Medium Italic";
        internal const string FONT_FACE_EXO_REGULAR = "Exo";
        internal const string FONT_FACE_EXO_SEMIBOLD = "Exo SemiBold";
        internal const string FONT_FACE_EXO_SEMIBOLDITALIC = "Exo SemiBold Italic";
        internal const string FONT_FACE_EXO_THIN = "Exo Thin";
        internal const string FONT_FACE_EXO_THINITALIC = "Exo Thin Italic";
        internal const string FONT_FACE_VENERA_EXTRATHIN = "Venera ExtraThin";
        internal const string FONT_FACE_VENERA_THIN = "Venera Thin";
        internal const string FONT_FACE_VENERA_REGULAR = "Venera";
        internal const string FONT_FACE_VENERA_MEDIUM = "Venera Medium";
        internal const string FONT_FACE_VENERA_BOLD = "Venera Bold";
        internal const string FONT_FACE_04_03__ = "04b03";
        internal const string FONT_FACE_OSU = "osufont";
        internal const string FONT_FACE_OSU2016 = "osufont 2016";
        internal const string FONT_FACE_OSU2024 = "osufont 2024";
        internal const string FONT_FACE_AWESOME = "FontAwesome";
        internal const string FONT_FACE_AWESOME2016 = "FontAwesome 2016";

        internal static readonly string[] MenuTips =
        {
            "Press F11 to show or hide the debug messages.",
            "Beatmap packages (.osz) put in the Songs folder are imported when song select opens.",
            "Skin folders in Skins can be picked in the options.",
            "Plug-ins in the Plugins folder load when the game starts.",
        };

        internal static readonly string[] EditorTips =
        {
            "Ctrl+S saves the beatmap.",
            "Ctrl+B adds a bookmark at the current time.",
            "Shift+1 to Shift+8 change the beat snap divisor.",
            "Ctrl+1 to Ctrl+4 change the grid size.",
            "Alt+P tests the beatmap from the current time.",
        };
    }
}
