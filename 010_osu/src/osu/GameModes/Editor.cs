/*
 * Runs the beatmap editor game mode: it builds the editing session, restores saved editor
 * settings, and hands user input to handler methods. Initialize has to run in a set order.
 * HitObjectManager is created before LoadFile(false), and the menus, tools and grid come after it.
 * Every input event it subscribes to is unsubscribed again in Dispose, which also writes the
 * current snap, grid, curve and spacing settings back to ConfigManager. Helper methods add or
 * clear break events around hit objects, and PackageOsz zips the beatmap folder after offering to
 * delete unused files. selectedObjects and each HitObject.Selected flag are changed together by
 * the selection methods, which also raise selectionChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using osu.Input;
using osu.Graphics.Sprites;
using osu.Graphics;
using osu.GameplayElements.HitObjects;
using osu.Graphics.UserInterface;
using osu.Configuration;
using osu.Audio;
using Microsoft.Xna.Framework.Input;
using osu.GameplayElements.Scoring;
using osu.GameplayElements.Events;
using System.Windows.Forms;
using System.IO;
using osu.Graphics.Skinning;
using osu.Online;
using ICSharpCode.SharpZipLib.Zip;
using osu.Graphics.Notifications;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Primitives;
using osu.Input.Handlers;
using osu.Online.Social;
using osu.GameModes.Play;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace osu.GameModes.Edit
{
    partial class Editor : DrawableGameComponent
    {
        internal bool Metronome = true;

        /// <summary>
        /// Fixed timeline placement values, unlike TimelineWidth and TimelineTickHeight further
        /// down, which are mutable fields.
        /// </summary>
        readonly int TimelineHeight = 35;
        readonly int TimelineX = 20;
        readonly int TimelineY = 25;

        /// <summary>
        /// RGBA line colours with alpha between 160 and 230, so lines drawn over other content stay
        /// partly see-through; lineColourWhite is the most opaque.
        /// </summary>
        readonly Color lineColourAlphaBlue = new Color(50, 128, 255, 170);
        readonly Color lineColourAlphaOrange = new Color(255, 255, 0, 160);
        readonly Color lineColourAlphaRed = new Color(255, 0, 0, 170);
        readonly Color lineColourAlphaViolet = new Color(128, 0, 128, 160);
        readonly Color lineColourAlphaWhite = new Color(255, 255, 255, 200);
        readonly Color lineColourWhite = new Color(255, 255, 255, 230);

        /// <summary>
        /// The EditorControl is kept in a static on GameBase, so it is built once and reused by
        /// later editor instances. The content manager loads from the embedded resource manager and
        /// is unloaded in Dispose.
        /// </summary>
        internal Editor(Game game)
            : base(game)
        {
            if (GameBase.EditorControl == null)
            {
                GameBase.EditorControl = new osu.Forms.Editor.EditorControl();
            }

            content = new ResourceContentManager(GameBase.Instance.Services, osu.Resource1.ResourceManager);
        }

        /// <summary>
        /// Beat snapping counts as available only once at least one timing point exists.
        /// </summary>
        internal static bool isBeatSnapping { get { return AudioEngine.TimingPoints.Count > 0; } }

        /// <summary>
        /// Sets up a break in the gap around the current audio time. It starts 200 after the last
        /// object ending before the cursor and stops PreEmpt before the first object starting after
        /// it. For example, with the cursor at 10000, an object ending at 8000, the next one
        /// starting at 14000 and PreEmpt 1200, the break runs from 8200 to 12800.
        /// </summary>
        void BreakTimeInsert()
        {
            int startTime = 0;
            int endTime = 0;
            foreach (HitObject h in HitObjectManager.hitObjects)
            {
                // Each earlier-ending object overwrites startTime, so the value from the last one
                // visited is kept.
                if (h.EndTime < AudioEngine.Time)
                    startTime = h.EndTime + 200;
                else if (h.StartTime > AudioEngine.Time)
                {
                    // Ending the break PreEmpt early keeps the next object's approach time out of
                    // the break.
                    endTime = h.StartTime - HitObjectManager.PreEmpt;
                    break;
                }
            }

            // A value of 0 means no object was found on that side, so no break is made when the
            // cursor is before the first object or after the last one. A gap too short to survive
            // the PreEmpt trim is also skipped.
            if (startTime != 0 && endTime != 0 && startTime < endTime)
            {
                // Breaks whose start or end falls inside the new range are replaced; a break that
                // only covers the range from outside both ends is not matched.
                List<osu.GameplayElements.Events.EventBreak> oldEventBreaks = eventManager.eventBreaks.FindAll(e => (e.StartTime >= startTime && e.StartTime <= endTime) || (e.EndTime >= startTime && e.EndTime <= endTime));
                foreach (osu.GameplayElements.Events.EventBreak b in oldEventBreaks)
                    eventManager.Remove(b);
                eventManager.Add(new osu.GameplayElements.Events.EventBreak(startTime, endTime));
            }
        }

        /// <summary>
        /// Removes every break that contains the start or end time of any hit object. A break can
        /// be added to the list once per object inside it.
        /// </summary>
        void BreakTimeFix()
        {
            List<osu.GameplayElements.Events.Event> oldEventBreaks = new List<osu.GameplayElements.Events.Event>();
            foreach (HitObject h in HitObjectManager.hitObjects)
                foreach (osu.GameplayElements.Events.EventBreak b in eventManager.eventBreaks)
                    if ((h.StartTime >= b.StartTime && h.StartTime <= b.EndTime) || (h.EndTime >= b.StartTime && h.EndTime <= b.EndTime))
                        oldEventBreaks.Add(b);
            // Removal waits until the scan has finished, so the lists being looped over are not
            // changed mid-loop.
            foreach (osu.GameplayElements.Events.Event b in oldEventBreaks)
                eventManager.Remove(b);
        }

        public override void Initialize()
        {
            SkinManager.LoadSkin();
            ChatEngine.SetWatching("");
            // The editor uses a windowed menu and the Windows cursor, so fullscreen is turned off
            // first.
            if (GameBase.graphics.IsFullScreen)
                GameBase.ToggleFullscreen();
            // Undo and redo history, bookmarks and mods start empty for each session.
            HistoryBackward = new List<UndoState>();
            HistoryForward = new Stack<UndoState>();
            HitObjectManager.Bookmarks = new List<int>();
            ModManager.Reset();
            Player.currentScore = null;
            GameBase.ShowMenu(this);
            MouseManager.WindowsMouse(true);

            // An untitled beatmap takes its title and artist from the audio file's tags.
            if (BeatmapManager.Current.Title.Length == 0)
            {
                BeatmapManager.Current.Title = AudioEngine.audioTitle;
                BeatmapManager.Current.Artist = AudioEngine.audioArtist;
            }
            lastBeat = 0;
            selectedObjects = new List<HitObject>();
            TimelineVisibleObjects = new List<HitObject>();
            // This has to exist before LoadFile fills it and before the hit object count below
            // picks the starting tool.
            HitObjectManager = new HitObjectManagerEditor();

            LoadFile(false);

            timelineManager = new SpriteManager();

            CreateMenus();
            // A map that already has objects opens in select mode; an empty map opens ready to
            // place circles.
            if (HitObjectManager.hitObjects.Count > 0)
                ChangeComposeTool(ComposeTools.Select);
            else
                ChangeComposeTool(ComposeTools.Normal);
            // These settings come from the config and are written back from the matching fields in
            // Dispose.
            ChangeGridSize(ConfigManager.sGridSize);
            UpdateGridColors();
            ChangeSnapDivisor(ConfigManager.sBeatSnapDivisor);
            ChangeSliderCurve(ConfigManager.sSliderCurveType);
            ChangeAltDistance((float)ConfigManager.sDistanceSpacing);
            GameBase.EditorControl.AudioRateChanged(100);
            GameBase.EditorControl.TimeSignatureChanged(AudioEngine.timeSignature);
            GameBase.EditorControl.ExtensionsChanged();
            lineManager = new LineManager();
            lineManager.Init(GameBase.graphics.GraphicsDevice, content);
            base.Initialize();

            // Each subscription here has a matching removal in Dispose; if the two lists drift
            // apart, handlers keep firing after the editor is gone. Removing with a new
            // EventHandler works because delegates compare equal by target and method.
            MouseManager.OnClick += new EventHandler(Game1_OnClick);
            MouseManager.OnDoubleClick += new EventHandler(Game1_OnDoubleClick);
            MouseManager.OnDrag += Game1_OnDrag;
            KeyboardHandler.OnKeyPressed += Game1_OnKeyPressed;
            KeyboardHandler.OnKeyRepeat += Game1_OnKeyRepeat;
            MouseManager.OnClickRepeat += new System.EventHandler(GameBase_OnClickRepeat);
            MouseManager.OnEndDrag += new EventHandler(Game1_OnEndDrag);
            MouseManager.OnMouseWheelDown += GameBase_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp += GameBase_OnMouseWheelUp;

            AudioEngine.SetVolumeMusic(100);
            // Playable channels for the high and low metronome clicks, made from the samples
            // AudioEngine has loaded.
            s_metronomeHigh = Un4seen.Bass.Bass.BASS_SampleGetChannel(AudioEngine.s_MetronomeHigh, false);
            s_metronomeLow = Un4seen.Bass.Bass.BASS_SampleGetChannel(AudioEngine.s_MetronomeLow, false);
            // Without timing points there is nothing to snap to, so the editor opens on the Timing
            // menu.
            if (AudioEngine.TimingPoints.Count == 0)
                LoadMenu(Menus.Timing);
            else
                LoadMenu(Menus.Compose);
            GameBase.EditorControl.MenuChanged(CurrentMenu);
            GameBase.EditorControl.SliderCurveTypeChanged(SliderCurveType);
            // When coming back from a test play, the editor seeks to the tested time less the
            // offset, converting milliseconds to seconds. For example, 15000 with offset 20 seeks
            // to 14.98. The flag is cleared so this happens only once.
            if (GameBase.TestMode)
            {
                AudioEngine.seekTo((float)(GameBase.TestTime - ConfigManager.sOffset) / 1000);
                GameBase.TestMode = false;
            }
        }

        /// <summary>
        /// Undoes the session-wide changes made in Initialize: menu, cursor, gamefield size and
        /// playback rate. It also saves the editor settings and releases the sprite, event and hit
        /// object managers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            GameBase.HideMenu();
            MouseManager.WindowsMouse(false);
            GameBase.ResizeGamefield(GameBase.GamefieldDefaultWidth);
            MouseManager.ChangeCursor();
            content.Unload();
            ConfigManager.sBeatSnapDivisor = beatSnapDivisor;
            ConfigManager.sGridSize = gridSize;
            ConfigManager.sSliderCurveType = SliderCurveType;
            ConfigManager.sDistanceSpacing = altSpacingFactor;
            AudioEngine.CurrentPlaybackRate = 100;
            GameBase.Game.Components.Remove(beatDivisorSlider);
            MouseManager.OnClick -= new EventHandler(Game1_OnClick);
            MouseManager.OnDoubleClick -= new EventHandler(Game1_OnDoubleClick);
            MouseManager.OnDrag -= Game1_OnDrag;
            KeyboardHandler.OnKeyPressed -= Game1_OnKeyPressed;
            KeyboardHandler.OnKeyRepeat -= Game1_OnKeyRepeat;
            MouseManager.OnEndDrag -= new EventHandler(Game1_OnEndDrag);
            MouseManager.OnClickRepeat -= new EventHandler(GameBase_OnClickRepeat);
            MouseManager.OnMouseWheelDown -= GameBase_OnMouseWheelDown;
            MouseManager.OnMouseWheelUp -= GameBase_OnMouseWheelUp;
            aiMod?.Close();
            if (uiManager != null)
                uiManager.Dispose();
            if (eventManager != null)
                eventManager.Dispose();
            if (HitObjectManager != null)
                HitObjectManager.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Saves the map, then asks where to write the .osz. MenuActive stays true while the modal
        /// dialogs are open.
        /// </summary>
        internal void PackageOsz()
        {
            SaveFile();
            GameBase.MenuActive = true;
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.RestoreDirectory = true;
            saveDialog.AddExtension = true;
            saveDialog.Filter = "Packaged Beatmaps|*.osz";
            saveDialog.DefaultExt = ".osz";
            saveDialog.FileName = GameBase.WindowsFilenameStrip(BeatmapManager.Current.SortTitle) + ".osz";
            DialogResult result = saveDialog.ShowDialog(GameBase.Form);
            // The clean-up prompt runs whether the save dialog was confirmed or cancelled.
            DeleteUnnecessaryFiles();
            if (result == DialogResult.OK)
            {
                // Sets the code page used to encode entry names in the archive.
                ZipStrings.CodePage = 932;
                FastZip zip = new FastZip();
                // Only the top level of the folder is zipped. The filter keeps names whose last
                // character is not 'z', so existing .osz files are left out.
                zip.CreateZip(saveDialog.FileName, BeatmapManager.Current.ContainingFolder, false, "[^z]+$");
                MessageBox.Show("Package created!", "osu!", MessageBoxButtons.OK);
            }
            GameBase.MenuActive = false;
        }

        /// <summary>
        /// Keeps .osu and .wav files, the beatmap's audio file and any file named by an event;
        /// every other file in the folder is deleted only after the user answers Yes.
        /// </summary>
        void DeleteUnnecessaryFiles()
        {
            List<string> unusedFiles = new List<string>();
            foreach (string file in Directory.GetFiles(BeatmapManager.Current.ContainingFolder))
            {
                if (Path.GetExtension(file) == ".osu" || file == BeatmapManager.Current.AudioFilename || Path.GetExtension(file) == ".wav")
                    continue;
                bool used = false;
                foreach (osu.GameplayElements.Events.Event e in eventManager.events)
                    if (e.Filename == Path.GetFileName(file))
                        used = true;
                if (!used)
                    unusedFiles.Add(file);
            }

            if (unusedFiles.Count > 0 && DialogResult.Yes == MessageBox.Show("There are files in this beatmap's directory that are not used!  Do you wish to remove these? (recommended)", "osu!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation))
            {
                foreach (string file in unusedFiles)
                    File.Delete(file);
            }
        }

        /// <summary>
        /// The selection methods keep selectedObjects and each object's Selected flag in step. They
        /// set selectionChanged even when nothing actually changed.
        /// </summary>
        internal void SelectNone()
        {
            foreach (HitObject h in selectedObjects)
                h.Selected = false;
            selectionChanged = true;
            selectedObjects.Clear();
        }

        internal void Select(HitObject h)
        {
            // The Contains check stops an object from being listed twice.
            if (!selectedObjects.Contains(h))
            {
                selectedObjects.Add(h);
                h.Selected = true;
            }
            selectionChanged = true;
        }

        internal void Deselect(HitObject h)
        {
            if (selectedObjects.Contains(h))
            {
                selectedObjects.Remove(h);
                h.Selected = false;
            }
            selectionChanged = true;
        }

        pSprite beatOffsetDisplay;
        Microsoft.Xna.Framework.Content.ContentManager content;
        int currBeat = 0;
        int currStanza = 0;
        bool distSnapOverride = false;
        bool gridSnapOverride = false;
        LineManager lineManager;
        int s_metronomeHigh;
        int s_metronomeLow;
        /// <summary>
        /// Static, so it is shared by every editor instance and keeps its value between sessions.
        /// </summary>
        static bool sliderUpdatePending = false;
        List<HitObject> TimelineVisibleObjects;
        bool bookmarkMenuActive = false;
        pSprite[] composeToolSprites;
        pSliderBar beatDivisorSlider;
        pSprite beatDivisorText;
        int currBeatTotal = 0;
        int currTimingPoint = 0;
        /// <summary>
        /// Static and created once, so entries outlive a single editor session.
        /// </summary>
        static Dictionary<SoundAdditions, bool> soundAdditionStatus = new Dictionary<SoundAdditions, bool>();
        pSprite beatBpmDisplay;
        pSprite beatDisplay;
        pSprite[] beatSquares;
        int TimelineTickHeight = 10;
        int TimelineWidth = 420;
        pSprite timeText;
        pSprite timeText2;
        float TimelineMagnification = 1;
        pSprite seekbar1;
        double TickSpacing = 250;
        int TimelineDisplayRange;
        pSprite seekAdd;
        pSprite seekDel;
        pSprite seekNext;
        pSprite seekPrev;
        pSprite seekReset;
        pSprite sliderBarTitle;
        pSprite sliderTickDisplay;
        pSprite sliderVelocityDisplay;
        pSprite topmenuSelection;
        SpriteManager uiManager;
        Menus CurrentMenu;
        ComposeTools CurrentComposeTool;
        osu.GameplayElements.HitObjects.CurveTypes SliderCurveType;
        LeftControlset CurrentLeftControlset;
        int timelineDrag1 = 0;
        int timelineDrag2 = 0;
        bool timelineDragSelect = false;
        SpriteManager timelineManager;
        int TimelineLeftBound = 0;
        int TimelineRightBound = 0;
        bool altPressed = false;
        pSprite[] soundAdditionSprites;
        bool controlPressed = false;
        bool dragSelection;
        Vector2 dragStartPosOffset;
        int dragStartTimeOffset;
        osu.GameplayElements.Events.Event hoveredEvent = null;
        osu.GameplayElements.HitObjects.HitObject hoveredObject = null;
        bool hoveredResizeMode = false;
        int gridSize;
        bool HelpDisplayed = false;
        pSprite[] helpScreens;
        bool InGamefield;
        bool InTimeline;
        bool IsDragging;
        bool IsDragModified = false;
        osu.GameplayElements.HitObjects.HitObject mouseCircle;
        pSprite rateArrow;
        bool ShiftPressed;
        Vector2 sliderPlacementPoint;
        osu.GameplayElements.HitObjects.Slider sliderPlacementCircle = null;
        int snapX = 0;
        int snapY = 0;
        osu.GameplayElements.HitObjects.Spinner spinnerPlacementCircle = null;
        bool SnapDivisorAlerted = false;
        /// <summary>
        /// Loaded from ConfigManager.sDistanceSpacing through ChangeAltDistance and saved back to
        /// it in Dispose.
        /// </summary>
        float altSpacingFactor;
        int lastBeat;
        int lastMetronomeBeat;
        internal List<HitObject> copyingObjects;
        /// <summary>
        /// Changed only together with each object's Selected flag, through Select, Deselect and
        /// SelectNone.
        /// </summary>
        List<HitObject> selectedObjects;
        osu.GameplayElements.HitObjects.Slider selectedSlider;
        int selectedSliderIndex;
        bool selectionChanged;
        DragCapture DragCaptured = DragCapture.None;
        Vector2 DragPoint1 = Vector2.Zero;
        Vector2 DragPoint2 = Vector2.Zero;
    }
}
