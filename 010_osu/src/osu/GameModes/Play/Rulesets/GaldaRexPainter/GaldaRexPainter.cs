/*
 * Holds the state of a layered pixel-painting screen and several of its behaviors: startup wiring,
 * a hover test over every HUD control, widescreen centering, color naming and a click counter on
 * the mascot sprite. Initialize subscribes the key and mouse-wheel handlers, builds the UI from
 * the configured canvas size, then signals load completion and updates the online status. The
 * fields fall into groups: layer and compositing buffers, selection-drag buffers, stroke-based
 * undo and redo lists, dirty-rectangle bounds for batched canvas texture uploads, zoom and pan
 * state, and palette arrays that the UI and drawing code share.
 */
using System;
using System.Collections.Generic;
using osu.Configuration;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Input.Handlers;
using osu.Localisation;
using osu.Online.Social;
using osu_common.Helpers;
using OpenTK.Input;
using osu.GameModes.Edit.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using pDrawing = System.Drawing;
using Microsoft.Xna.Framework.Input;
using osu.Graphics.Notifications;
using osu.GameplayElements;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        private int gridN;
        private Rectangle canvasRect;

        // Layers
        private const int LayerCount = 8;
        /// <summary>
        /// One pixel array per layer. HasLayers only accepts exactly LayerCount arrays, and
        /// ActiveLayerPixels indexes this with activeLayer, so activeLayer must stay within
        /// 0..LayerCount-1.
        /// </summary>
        private Color[][] layerColors;
        private bool[] layerVisible;
        private string[] layerNames;
        private int activeLayer;
        private int layersPage;

        // Compositing
        private Color[] compositedColors;

        private BackButton backButton;
        private pSprite GaldaRex;
        private pSprite gridSprite;
        private pSprite canvasSprite;
        private pSprite selectionSprite;
        private pButton undoBtn, redoBtn;
        private pButton customBtn, editCustomBtn;
        private pButton viewResetBtn;
        private pButton btnUp, btnDown, btnLeft, btnRight, btnPlus, btnMinus;
        private pButton importImageBtn;
        private pButton resetBtn;
        private pButton saveImageBtn;
        private pButton exportPixelIconBtn;
		private pButton exportPixelIconLegacyBtn;
        private pButton showcaseBtn;
        private pButton openFolderBtn;

        /// <summary>
        /// The dropdowns are held through the IDropdown interface, and IsAnyHudButtonHovered probes
        /// each of them for hover.
        /// </summary>
        private IDropdown _sizeDropdown;
        private IDropdown _exportSizeDropdown;
        private IDropdown _exportFormatDropdown;
        private IDropdown _paletteDropdown;
        private IDropdown _zoomDropdown;
        private pCheckbox gridSpaces;
        private pCheckbox invertMovement;

        enum CanvasResolution
        {
            R10x12 = 120,
            R16x16 = 16,
            R20x24 = 20,
            R24x30 = 24,
            R30x32 = 30,
            R32x32 = 32,
            R40x48 = 40,
            R60x64 = 60,
            R64x64 = 64,
            R96x127 = 96,
            R75x64 = 75 // custom, will be ignored for rendering
        }

        private bool _uiCapturedPointer = false;

        private float baseW;
        private float baseH;

        private int leftPanelX;

        private readonly List<pSprite> _toolBtnSprites = new List<pSprite>();

        private pSprite currentSwatchMain;
        private pSprite currentSwatchAlt;

        /// <summary>
        /// The main color starts as opaque white and the alternate as transparent, so the alternate
        /// begins as an eraser-like color.
        /// </summary>
        private Color currentColorMain = Color.White;
        private Color currentColorAlt = Colors.Transparent;

        private Vector2 lastMouseWindow = Vector2.Zero;

        // Overlay state (UI)
        private bool overlayOpen = false;
        private bool lastPressed = false;

        // Tools
        private ToolMode currentTool = ToolMode.Brush;

        private ToolBtn[] toolButtons;

        // Selection
        private bool activeSelection = false;

        private bool creatingSelection = false;

        private bool creatingSelectionQueued = false; // false until user actually drags enough

        private bool draggingSelection = false;

        private Rectangle selectionRect = Rectangle.Empty;
        private Point dragStart = Point.Zero;
        private Point dragOffset = Point.Zero;
        private Color[] dragBaseCells; // canvas without the moved region
        private Color[] dragCells;     // carried region colors

        /// <summary>
        /// Reference width of the design-space layout; GetWidescreenOffsetX centers the UI against
        /// it.
        /// </summary>
        private const int DESIGN_WINDOW_WIDTH = 640;

        private bool FiveByFourAspectRatio;

        // Canvas placement
        private int CanvasLeft = 200;
        private int CanvasTop = 60;
        private int MaxCanvasSide = 512;

        // Showcase overlay state
        private bool showcaseOpen = false;
        private int showcaseIndex = 0;

        private pSprite showcaseDimBg;

        // Filename format: YYYYMMDD_HHMMSS_authorname (+ optional "_001")

        private const string PainterSubmissionThreadUrl = "https://forum.example/forum/25/t/3124/";

        // Layers UI
        private pButton layersBtn;
        private bool layersOverlayOpen = false;
        private pSprite layersDimBg;

        #region --- Tool support ---
        // Current draw color (Alt used when right-click or "Alt+Draw"?)
        Color _strokeColor;

        // Track stroke start for Line/Rectangle/Ellipse preview
        Point _strokeStartCell = Point.Zero;
        bool _strokeStartCellValid = false;
        bool _strokeInProgress = false;
        #endregion

        // Undo management
        private const int MaxUndoStrokes = 50;

        /// <summary>
        /// _stroke gathers PixelChange entries for the stroke in progress, starting with room for
        /// 256. _undo and _redo hold finished strokes as arrays, one array per stroke.
        /// </summary>
        List<PixelChange> _stroke = new List<PixelChange>(256);
        Dictionary<int, int> _strokeMap = new Dictionary<int, int>();
        List<PixelChange[]> _undo = new List<PixelChange[]>();
        List<PixelChange[]> _redo = new List<PixelChange[]>();

        // Shared scratch buffer for per-tile color work
        private Color[] _tileScratch = null;

        private bool _everEdited = false;

        // Incremental count of visible pixels on the active layer
        private int _opaqueCount = 0;

        // Cell coords HUD
        private pSprite coordBg;
        private pText coordLabel;
        private string _lastCoordText = null;

        const int BrushSizeMin = 1;
        const int BrushSizeMax = 64;

        /// <summary>
        /// Read from the config when the component is constructed; the constants above give the
        /// intended 1..64 range.
        /// </summary>
        int brushSize = ConfigManager.sPainterBrushSize;

        // Brush size slider
        private pSliderBar brushSizeSlider;
        private pText brushSizeLabel;
        private pText brushSizeValue;

        // Brush size slider hold-repeat state
        bool _sizeHeld = false;
        int _sizeDir = 0; // -1 or +1
        float _sizeTimer = 0f;
        const float SizeInitialDelay = 0.25f; // seconds before repeat starts
        const float SizeRepeatInterval = 0.06f; // seconds between steps when held

        // Background dim slider (0..100)
        private pSliderBar backgroundDimSlider;
        private pText backgroundDimLabel;
        private pText backgroundDimValue;
        const int BackgroundDimMin = 0;
        const int BackgroundDimMax = 100;
        /// <summary>
        /// Starts from the saved config value, as a percentage within
        /// BackgroundDimMin..BackgroundDimMax.
        /// </summary>
        int _bgDimPercent = ConfigManager.sPainterBackgroundDim;
        private pSprite _bgDimOverlay;

        // Canvas texture update batching (avoid full Texture2D upload on every drag pixel)
        bool _canvasDirty = false;
        /// <summary>
        /// Inclusive-looking min/max cell bounds of the region awaiting texture upload, paired with
        /// _canvasDirty.
        /// </summary>
        int _dirtyMinX = 0;
        int _dirtyMinY = 0;
        int _dirtyMaxX = 0;
        int _dirtyMaxY = 0;

        ColorPaletteType _activePalette = ColorPaletteType.Default;

        // Palette swatches
        private readonly List<pSprite> _paletteSwatches = new List<pSprite>();
        private int _paletteCellSize = 24;

        // Appended palette (28 slots = 4 rows x 7) + cached names
        readonly Color[] _customPalette28 = new Color[28];
        string[] _customNames28 = new string[28];

        // Tracks whether black/white have been appended for the current palette
        bool _paletteExtrasBuilt = false;

        // Insert point for MAYBE/MAYBEE
        int _customInsertIndex;

        // The "Recent colors" list
        readonly Color[] _recentPalette28 = new Color[28];
        /// <summary>
        /// Guard flag for InitRecentPaletteIfNeeded, so the recent list is seeded only once per
        /// instance.
        /// </summary>
        bool _recentInitialized = false;

        // Ensures "Transparent" is the first recent color
        private void InitRecentPaletteIfNeeded()
        {
            // Every one of the 28 slots is set to Colors.Transparent, not just the first. The flag
            // then turns later calls into no-ops, so recent colors added afterward are not wiped
            // by a repeat call.
            if (_recentInitialized)
                return;

            for (int i = 0; i < _recentPalette28.Length; i++)
                _recentPalette28[i] = Colors.Transparent;

            _recentInitialized = true;
        }

        // SpriteManager
        private SpriteManager bgSpriteManager = new SpriteManager(true);
        /// <summary>
        /// Each SpriteManager holds the sprites of one UI group (background, HUD, canvas, showcase,
        /// sliders, layers), so each group can be drawn or cleared on its own.
        /// </summary>
        private SpriteManager uiSpriteManager = new SpriteManager(true);
        private SpriteManager canvasSpriteManager = new SpriteManager(true);
        private SpriteManager showcaseSpriteManager = new SpriteManager(true);
        private SpriteManager sliderSpriteManager = new SpriteManager(true);
        private SpriteManager layersSpriteManager = new SpriteManager(true);

        List<pSprite> _showcaseSprites = new List<pSprite>();
        readonly List<ShowcaseEntry> _showcase = new List<ShowcaseEntry>();
        /// <summary>
        /// Captured from GameBase.LastMode when the field is initialized, which is before
        /// Initialize runs.
        /// </summary>
        private OsuModes lastMode = GameBase.LastMode;

        // Viewport
        private Rectangle canvasViewportRect = new Rectangle(0, 0, 0, 0);

        private const float BASE_UI_SCALE = 1.6f;

        // Zoom state
        private float _zoom = 1f;
        private Vector2 _pan = Vector2.Zero;
        private int _lastWheel = 0;
        private bool _wheelPrimed = false;

        /// <summary>
        /// The zoom range spans a factor of 32, from half size up to 16x.
        /// </summary>
        private const float ZOOM_MIN = 0.5f;
        private const float ZOOM_MAX = 16f;
        private const float ZOOM_STEP = 1.1f; // 10% per tick

        // Click counter state
        private int galdaRexClickCount = 0;
        /// <summary>
        /// Click-counter state for GaldaRex_OnClick: ten clicks, each within 5000 time units of the
        /// one before, reach the threshold.
        /// </summary>
        private int lastClickTime = 0;
        private const int CLICK_THRESHOLD = 10;
        private const int TIME_WINDOW = 5000;

        // Local background
        private pSprite localBackground;

        /// <summary>
        /// False when the layer array is null or has any length other than LayerCount (8).
        /// </summary>
        bool HasLayers => layerColors != null && layerColors.Length == LayerCount;

        // Helper: returns active layer's pixels
        private Color[] ActiveLayerPixels => layerColors[activeLayer];

        /// <summary>
        /// The checks run in order and return on the first hit; false means the pointer is over
        /// none of these controls. backButton is dereferenced directly, so it must already exist
        /// when this is called. The sliders count only when they exist, are visible and report
        /// hovering.
        /// </summary>
        private bool IsAnyHudButtonHovered()
        {
            if (IsAnySpriteUnderMouse(_toolBtnSprites)) return true;

            if (IsAnySpriteUnderMouse(_paletteSwatches)) return true;
            if (IsSpriteUnderMouse(currentSwatchMain)) return true;
            if (IsSpriteUnderMouse(currentSwatchAlt)) return true;

            if (IsAnySpriteUnderMouse(backButton.SpriteCollection)) return true;

            if (IsAnyButtonUnderMouse(undoBtn)) return true;
            if (IsAnyButtonUnderMouse(redoBtn)) return true;

            if (IsAnyButtonUnderMouse(customBtn)) return true;
            if (IsAnyButtonUnderMouse(editCustomBtn)) return true;

            if (IsAnyButtonUnderMouse(viewResetBtn)) return true;

            if (IsAnyButtonUnderMouse(btnUp)) return true;
            if (IsAnyButtonUnderMouse(btnDown)) return true;
            if (IsAnyButtonUnderMouse(btnLeft)) return true;
            if (IsAnyButtonUnderMouse(btnRight)) return true;
            if (IsAnyButtonUnderMouse(btnPlus)) return true;
            if (IsAnyButtonUnderMouse(btnMinus)) return true;

            if (IsAnyButtonUnderMouse(importImageBtn)) return true;

            if (IsAnyButtonUnderMouse(resetBtn)) return true;
            if (IsAnyButtonUnderMouse(saveImageBtn)) return true;
            if (IsAnyButtonUnderMouse(exportPixelIconBtn)) return true;
            if (IsAnyButtonUnderMouse(showcaseBtn)) return true;
            if (IsAnyButtonUnderMouse(openFolderBtn)) return true;
            if (IsAnyButtonUnderMouse(layersBtn)) return true;
			if (IsAnyButtonUnderMouse(exportPixelIconLegacyBtn)) return true;

            if (IsAnyDropdownUnderMouse(_sizeDropdown)) return true;
            if (IsAnyDropdownUnderMouse(_exportSizeDropdown)) return true;
            if (IsAnyDropdownUnderMouse(_exportFormatDropdown)) return true;
            if (IsAnyDropdownUnderMouse(_paletteDropdown)) return true;
            if (IsAnyDropdownUnderMouse(_zoomDropdown)) return true;

            if (IsAnyCheckboxUnderMouse(gridSpaces)) return true;
            if (IsAnyCheckboxUnderMouse(invertMovement)) return true;

            if (brushSizeSlider != null && brushSizeSlider.Visible && brushSizeSlider.hovering) return true;
            if (backgroundDimSlider != null && backgroundDimSlider.Visible && backgroundDimSlider.hovering) return true;

            return false;
        }

        // Center the design-space UI horizontally when the game window is wider
        // than DESIGN_WINDOW_WIDTH (e.g. 16:10, 1366x768, ultrawide).
        private int GetWidescreenOffsetX()
        {
            // Example: a scaled width of 854 gives a difference of 214 and an offset of 107.
            // Widths of 640 or less give 0, and integer division truncates, so 641 also gives 0.
            int widthDiff = GameBase.WindowWidthScaled - DESIGN_WINDOW_WIDTH;
            if (widthDiff <= 0)
                return 0;
            return widthDiff / 2;
        }

        /// <summary>
        /// Any color with zero alpha is named "Transparent" whatever its RGB. Otherwise the result
        /// is the prefix, a space and uppercase hex, e.g. (255,128,0) with prefix "Custom" gives
        /// "Custom #FF8000". With the default empty prefix the name starts with a space.
        /// </summary>
        private static string NameForColor(Color c, string fallbackPrefix = "")
        {
            if (c.A == 0) return "Transparent";
            return $"{fallbackPrefix} #{c.R:X2}{c.G:X2}{c.B:X2}";
        }

        const byte V3Version = 3;
        const byte V3FmtEmpty = 0;
        const byte V3FmtPalette = 1;
        const byte V3FmtSparse = 2;
        const byte V3FmtDense = 3;

        const int PixelLayerFormatSparse = 0;
        const int PixelLayerFormatDense = 1;
        const int PixelLayerFormatRuns = 2; // run-length encoded layers (handles both shapes and scattered noise well)

        public GaldaRexPainter(Game game) : base(game) { }

        /// <summary>
        /// The base initialization runs first. Input handlers are attached before BuildUI, using
        /// the saved canvas size, and load completion and the status update come only after the UI
        /// exists.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;
            MouseManager.OnMouseWheelUp += onMouseWheelUp;
            MouseManager.OnMouseWheelDown += onMouseWheelDown;

            BuildUI(ConfigManager.sPainterCanvasSize);

            GameBase.LoadComplete();
            osu.Online.BanchoClient.UpdateStatus(osu_common.bStatus.GaldaRexPainter);
        }

        private void GaldaRex_OnClick(object sender, EventArgs e)
        {
            // Don't trigger clicks if showcase, layers, or chat overlay is open
            if (showcaseOpen || layersOverlayOpen || ChatEngine.IsVisible)
                return;

            // Clicks made while the showcase, the layers overlay or chat is open return before
            // this point, so they neither spin the sprite nor count toward the threshold.
            int currentTime = GameBase.Time;
            
            // Reset counter if too much time has passed since last click
            if (currentTime - lastClickTime > TIME_WINDOW)
            {
                // Strictly greater than the window: clicks at 1000 and 7000 differ by 6000, so the
                // count restarts and ends at 1 after the increment. A gap of exactly 5000 keeps
                // the streak.
                galdaRexClickCount = 0;
            }

            // Each click's time becomes the reference for the next, so the window is measured
            // between consecutive clicks, not from the first click of a streak.
            galdaRexClickCount++;
            lastClickTime = currentTime;

            // Perform the spin animation
            GaldaRex.SpinOnceAndReturn(360, EasingTypes.Out, true);

            // Check if threshold reached
            if (galdaRexClickCount >= CLICK_THRESHOLD)
            {
                // Reset counter
                galdaRexClickCount = 0;
                
                // Random jumpscare notification
                string[] jumpscareMessages = {
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare1),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare2),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare3),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare4),
                    LocalisationManager.GetString(OsuString.GaldaRex_Jumpscare5)
                };
                
                // Next(5) yields an index from 0 to 4, picking one of the five localized messages
                // with equal chance. The counter was already reset above, so the next message
                // needs another ten quick clicks.
                string randomMessage = jumpscareMessages[GameBase.random.Next(jumpscareMessages.Length)];
                
                // Show jumpscare notification
                NotificationManager.ShowGaldaRexJumpscare(randomMessage, 3000, false);
            }
        }
    }
}
