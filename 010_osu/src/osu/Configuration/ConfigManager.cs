/*
 * The client's settings, kept in a "key = value" text file in the user's folder. Each setting is a
 * static field named with its prefix (s, d, g), and that name is its key in the file: a bindable
 * where callers use it as one, a plain value elsewhere. Every line of the file is kept in
 * Configuration, so keys the client does not know (such as the plug-ins' Plugin_<id>_<field>) are
 * written back unchanged; a value that does not parse leaves the setting at its default. Settings
 * typed by other parts' enums are in ConfigManager.<Part>.cs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using osu.GameModes.Options;
using osu.GameModes.Play.Components;
using osu.GameModes.Play.Rulesets.GaldaRexPainter;
using osu.Graphics;
using osu.Helpers;
using osu.ReplayRendering;
using SColor = System.Drawing.Color;
using XColor = Microsoft.Xna.Framework.Graphics.Color;
using Vector2 = System.Numerics.Vector2;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static string ConfigFilePath = Path.Combine(OsuMain.UserPath, "osu!." + Environment.UserName + ".cfg");

        internal static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>();
        internal static readonly Dictionary<string, int> ConfigurationInt = new Dictionary<string, int>();

        #region Bindable settings

        internal static BindableBool dShowOnScreenLog = false;
        internal static BindableBool gHardwareCursor = false;
        internal static BindableBool sAnnoyingComboBursts = false;
        internal static BindableBool sBPHitSync = true;
        internal static BindableBool sBPPunishMode = false;
        internal static BindableBool sBPSongSync = false;
        internal static BindableBool sComboBurst = true;
        internal static BindableBool sFpsCounter = false;
        internal static BindableBool sLetterboxing = false;
        internal static BindableBool sRandomSkinOnPlay = false;
        internal static BindableBool sShowStoryboardInMenu = true;

        internal static BindableInt gDimLevel = 30;
        internal static BindableInt sReplayRendererFramerate = 60;
        internal static Bindable<long> sAccessTokenExpiryDate = 0L;

        internal static BindableDouble sBPStrengthMultiplier = 1.0;
        internal static BindableDouble sCursorSize = 1.0;
        internal static BindableDouble sScoreMeterScale = 1.0;

        internal static BindableString sAccessToken = string.Empty;
        internal static BindableString sBPHost = "ws://127.0.0.1:12345";
        internal static BindableString sConnectedServer = string.Empty;
        internal static BindableString sRefreshToken = string.Empty;
        internal static BindableString sTouchCalibration = string.Empty;
        internal static BindableString sUsername = string.Empty;

        internal static Bindable<ScreenRecordController.EditorRecorderFormat> sEditorRecorderFormat = ScreenRecordController.EditorRecorderFormat.Mp4;
        internal static Bindable<FrameSync> sFrameSync = FrameSync.Limit120;
        internal static Bindable<UpdateRate> sUpdateRate = UpdateRate.Unlimited;

        #endregion

        #region Plain settings

        internal static bool gGeckoNetCursorsEnabled = true;
        internal static bool gGeckoNetEnabled = true;
        internal static bool gGeckoNetUploadOwnCursor = true;
        internal static bool gOpenXR = false;
        internal static bool gSeasonalEnabled = true;
        internal static bool gSeasonalJokesEnabled = true;
        internal static bool gTabletEnabled = false;
        internal static bool gVisualSettingsAlwaysAllowed = false;
        internal static bool sAiModCheckIxnolixSpecific = false;
        internal static bool sAiModCheckTitanicSpecific = false;
        internal static bool sAiModDistanceSnap = true;
        internal static bool sAiModJumpDetector = true;
        internal static bool sAiModOutdatedChecks = false;
        internal static bool sAiModtpDifficulty = true;
        internal static bool sAutoChatHide = false;
        internal static bool sBejeweledFixText = false;
        internal static bool sBejeweledUsePatchouliGems = false;
        internal static bool sBejeweledUseSkinAssets = false;
        internal static bool sBloom = false;
        internal static bool sBloomSoftening = false;
        internal static bool sChatHighlightName = true;
        internal static bool sComboColorCursorTrail = false;
        internal static bool sComboFire = false;
        internal static bool sConfirmExit = false;
        internal static bool sDisableModernSoundEffects = false;
        internal static bool sDisplayCityLocation = false;
        internal static bool sDrawGridLinesBelowObjects = false;
        internal static bool sEloTouchscreen = false;
        internal static bool sForceSliderRendering = false;
        internal static bool sFormDarkMode = false;
        internal static bool sFrostedSliders = false;
        internal static bool sFullscreen = false;
        internal static bool sGeckoNetDisableBell = false;
        internal static bool sHitLighting = true;
        internal static bool sIgnoreBarline = false;
        internal static bool sImGuiForms = false;
        internal static bool sInstantScoreDisplay = false;
        internal static bool sLoadSubmittedThread = true;
        internal static bool sManiaSpeedBPMScale = true;
        internal static bool sMatchSliderBorderToHitcircleColour = false;
        internal static bool sMouseDisableButtons = false;
        internal static bool sMouseDisableWheel = false;
        internal static bool sMousePrecision = false;
        internal static bool sMyPcSucks = false;
        internal static bool sOldStarRatings = false;
        internal static bool sOnlineDefault = false;
        internal static bool sOverrideSelectedFont = false;
        internal static bool sPPCounter = false;
        internal static bool sPainterInvertCanvasMovement = false;
        internal static bool sPainterShowGridSpaces = true;
        internal static bool sPopupDuringGameplay = true;
        internal static bool sPreferOldGraphics = false;
        internal static bool sRainbowCursor = false;
        internal static bool sSavePassword = true;
        internal static bool sSaveUsername = true;
        internal static bool sShaders = true;
        internal static bool sShowStarRatingDebug = false;
        internal static bool sSkinSamples = true;
        internal static bool sSnakingSliders = true;
        internal static bool sTablet = false;
        internal static bool sTicker = false;
        internal static bool sUnStableRainbowCursor = false;
        internal static bool sUseMainMenuBackgroundInSpecial = false;
        internal static bool sUsePerBeatmapManiaSpeed = true;
        internal static bool sUseSkinCursor = false;
        internal static bool sUseTaikoSkin = true;
        internal static bool sVideo = true;
        internal static bool sWiimote = false;

        internal static int sBanchoPort = 10000;
        internal static int sBeatSnapDivisor = 4;
        internal static int sComboFireHeight = 3;
        internal static int sEditorTip;
        internal static int sGeckoNetPort = GeckoNet.Common.GeckoNetConstants.PORT;
        internal static int sGridRotationAngle;
        internal static int sGridSize = 16;
        internal static int sIpcPort = 13382;
        internal static int sManiaSpeed = 12;
        internal static int sMenuSnow;
        internal static int sMenuTip;
        internal static int sOffset;
        internal static int sPainterBackgroundDim;
        internal static int sPainterBrushSize = 4;
        internal static int sPerfectCurveConverterTypePreference;
        internal static int sPerfectCurveConverterUserCurvePreference;
        internal static int sPerfectCurveConverterUserPoints = 10;
        internal static int sRankingPanelGenre = 15;
        internal static int sRankingPanelLanguage = 15;
        internal static int sRankingPanelOffset;
        internal static int sVolumeEffect = 100;
        internal static int sVolumeMusic = 100;
        internal static int sVolumeUniversal = 100;

        internal static float gGeckoNetNormalCursorAlpha = 1;
        internal static float gGeckoNetTAGCursorAlpha = 1;
        internal static float gTabletAreaRotation;
        internal static float gTabletTipPressure = 0.1f;
        internal static double sCursorTrailLength = 1;
        internal static double sDistanceSpacing = 1;
        internal static double sMouseSpeed = 1;
        internal static double sVisualizerMultiplier = 1;

        internal static string gServerUrl = "ws://127.0.0.1/zallevan_mp";
        internal static string sBanchoHost = "127.0.0.1";
        internal static string sLanguage = "en";
        internal static string sPassword = string.Empty;
        internal static string sRankingPanelDisplayTitle = string.Empty;
        internal static string sRankingPanelTags = string.Empty;
        internal static string sRenderer = "opengl";
        internal static string sSkin = "Default";
        internal static string sTextEditor = "notepad.exe";
        internal static string sWebHost = "http://127.0.0.1";
        internal static string sWebSocketBanchoHost = "ws://127.0.0.1:13381";

        internal static Vector2 gTabletAreaPosition;
        internal static Vector2 gTabletAreaSize;
        internal static SColor sGridLineColor1 = SColor.FromArgb(96, 255, 255, 255);
        internal static SColor sGridLineColor2 = SColor.FromArgb(48, 255, 255, 255);
        internal static Keys sKeyboardBind1 = Keys.Z;
        internal static Keys sKeyboardBind2 = Keys.X;
        internal static Keys sKeyboardBind3 = Keys.C;
        internal static Keys sKeyboardBind4 = Keys.V;

        internal static BenchmarkDateFormat gBenchmarkDateFormat = BenchmarkDateFormat.Standard;
        internal static BenchmarkSortOption gBenchmarkSortOption = BenchmarkSortOption.Score;
        internal static GraphicsBackend gGraphicsBackend = GraphicsBackend.OpenGL;
        internal static PainterCanvasSize sPainterCanvasSize = PainterCanvasSize.S32;
        internal static ExportImageFormat sPainterExportImageFormat = ExportImageFormat.Png;
        internal static ExportImageSize sPainterExportImageSize = ExportImageSize.Original;
        internal static ProgressBarPosition sProgressBarPosition = ProgressBarPosition.Off;
        internal static ProgressBarTypes sProgressBarType = ProgressBarTypes.Pie;
        internal static ImageFileFormat sScreenshotFormat = ImageFileFormat.Png;
        internal static InterfaceStyle sTriangleStyle = InterfaceStyle.Default;

        #endregion

        #region Other names for the settings above

        internal static BindableInt sDimLevel => gDimLevel;
        internal static bool sGeckoNetCursorsEnabled => gGeckoNetCursorsEnabled;
        internal static float sGeckoNetNormalCursorAlpha => gGeckoNetNormalCursorAlpha;
        internal static float sGeckoNetTAGCursorAlpha => gGeckoNetTAGCursorAlpha;
        internal static bool sGeckoNetUploadOwnCursor => gGeckoNetUploadOwnCursor;
        internal static bool VSync => sFrameSync.Value == FrameSync.VSync;

        internal static readonly StoredPassword Password = new StoredPassword();

        internal class StoredPassword
        {
            /// <summary>
            /// Only the hash (an MD5 string, as the login screen stores it) is kept.
            /// </summary>
            internal string Get(Representation representation)
            {
                if (representation != Representation.Hashed)
                    throw new NotSupportedException("Only the hashed password is stored.");
                return sPassword;
            }
        }

        #endregion

        private static IEnumerable<FieldInfo> settings => typeof(ConfigManager)
            .GetFields(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(f => f.Name.Length > 1 && "sdg".IndexOf(f.Name[0]) >= 0 && char.IsUpper(f.Name[1]));

        /// <summary>
        /// Reads the config file into Configuration and the settings; a missing file is created with
        /// the defaults.
        /// </summary>
        internal static void LoadConfig()
        {
            if (!File.Exists(ConfigFilePath))
            {
                SaveConfig();
                return;
            }

            foreach (string line in File.ReadAllLines(ConfigFilePath))
            {
                int split = line.IndexOf('=');
                if (split < 0)
                    continue;

                string key = line.Substring(0, split).Trim();
                string value = line.Substring(split + 1).Trim();

                Configuration[key] = value;
            }

            foreach (FieldInfo field in settings)
            {
                if (!Configuration.TryGetValue(field.Name, out string value))
                    continue;

                HasObjectValue bindable = field.GetValue(null) as HasObjectValue;
                Type type = bindable != null ? bindable.ObjectValue?.GetType() ?? typeof(string) : field.FieldType;

                try
                {
                    object parsed = parse(value, type);
                    if (bindable != null)
                        bindable.ObjectValue = parsed;
                    else
                        field.SetValue(null, parsed);
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// Writes the settings and ConfigurationInt into Configuration, then all of it to the file.
        /// </summary>
        internal static void SaveConfig()
        {
            foreach (KeyValuePair<string, int> pair in ConfigurationInt)
                Configuration[pair.Key] = pair.Value.ToString(CultureInfo.InvariantCulture);

            foreach (FieldInfo field in settings)
            {
                object value = field.GetValue(null);
                Configuration[field.Name] = format(value is HasObjectValue bindable ? bindable.ObjectValue : value);
            }

            File.WriteAllLines(ConfigFilePath, Configuration.Select(pair => pair.Key + " = " + pair.Value));
        }

        private static object parse(string value, Type type)
        {
            if (type.IsEnum)
                return Enum.Parse(type, value);
            if (type == typeof(SColor))
                return SColor.FromArgb(int.Parse(value, CultureInfo.InvariantCulture));
            if (type == typeof(Vector2))
            {
                string[] parts = value.Split(',');
                return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture));
            }

            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static string format(object value)
        {
            switch (value)
            {
                case SColor colour:
                    return colour.ToArgb().ToString(CultureInfo.InvariantCulture);
                case Vector2 vector:
                    return format(vector.X) + "," + format(vector.Y);
                case float single:
                    return single.ToString("R", CultureInfo.InvariantCulture);
                case double number:
                    return number.ToString("R", CultureInfo.InvariantCulture);
                default:
                    return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            }
        }

        #region GaldaRex Painter palette

        /// <summary>
        /// The custom palette as saved by SetPainterCustomPalette; both are null before any is saved.
        /// </summary>
        internal static void GetPainterCustomPalette(out XColor[] colours, out string[] names)
        {
            colours = null;
            names = null;

            if (Configuration.TryGetValue("PainterCustomPalette", out string saved) && saved.Length > 0)
            {
                colours = saved.Split(',').Select(hex =>
                {
                    uint rgba = Convert.ToUInt32(hex, 16);
                    return new XColor((byte)(rgba >> 24), (byte)(rgba >> 16), (byte)(rgba >> 8), (byte)rgba);
                }).ToArray();
            }

            if (Configuration.TryGetValue("PainterCustomPaletteNames", out string savedNames) && savedNames.Length > 0)
                names = savedNames.Split('|');
        }

        internal static void SetPainterCustomPalette(XColor[] colours, string[] names)
        {
            Configuration["PainterCustomPalette"] = string.Join(",", colours.Select(c => $"{c.R:X2}{c.G:X2}{c.B:X2}{c.A:X2}"));
            Configuration["PainterCustomPaletteNames"] = string.Join("|", names.Select(n => (n ?? string.Empty).Replace("|", string.Empty)));
        }

        #endregion
    }
}
