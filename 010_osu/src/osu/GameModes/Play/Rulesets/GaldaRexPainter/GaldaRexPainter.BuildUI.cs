/*
 * Builds, or rebuilds from scratch, the whole painter screen for a given canvas size: it clears
 * the sprite managers and old textures, works out where the canvas sits between the left and right
 * panels, creates the checkerboard, the drawing texture and the selection highlight, and then lays
 * out the tool, action, palette, export, view, zoom, slider and overlay controls. Each control's
 * callback calls into methods defined elsewhere in the class, such as SetTool, UndoLastStroke,
 * ExportImage, PanByPixels and ZoomAtCenter. Most callbacks first check the shared overlayOpen,
 * showcaseOpen, layersOverlayOpen and chat-visibility flags so input is ignored while something
 * covers the screen. The method ends by wiping undo/redo history and the edit flags and resetting
 * zoom and pan. Because of that, choosing a new canvas size simply calls BuildUI again and gets an
 * empty canvas.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.Graphics.UserInterface;
using osu.GameModes.Menus;
using osu.Helpers;
using osu.Online;
using osu.Online.Social;
using osu.Localisation;
using osu_common;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        /// <summary>
        /// Called with the chosen canvas size, both at setup and from the canvas-size dropdown;
        /// every call tears down the previous UI first, so it can be re-entered safely.
        /// </summary>
        private void BuildUI(PainterCanvasSize size)
        {
            canvasSpriteManager.pointScalingHack = true;

            // Empties every manager and forgets palette, layer-overlay and swatch state so that
            // repeated calls do not stack duplicate sprites or point at sprites from an earlier
            // build.
            uiSpriteManager.Clear();
            canvasSpriteManager.Clear();
            layersSpriteManager.Clear();
            _paletteSwatches.Clear();
            _paletteExtrasBuilt = false;
            layersDimBg = null;
            layersOverlayOpen = false;
            currentSwatchMain = null;
            currentSwatchAlt = null;

            // The old grid and canvas textures are disposed before new ones of possibly different
            // size replace them; the null-conditional covers the first build, when neither exists
            // yet.
            gridSprite?.Dispose();
            canvasSprite?.Dispose();

            // True only for an exact 5:4 window, e.g. 1280x1024 gives 5120 == 5120, while 1280x720
            // gives 5120 vs 3600; the flag narrows panels, gaps and several buttons below.
            FiveByFourAspectRatio = GameBase.WindowWidth * 4 == GameBase.WindowHeight * 5;

            int panelXScaled = FiveByFourAspectRatio ? 2 : 10;
            int spriteRightMargin = FiveByFourAspectRatio ? -9 : 10;
            int leftPanelW = 175;
            int rightPanelW = FiveByFourAspectRatio ? 95 : 100;
            int gap = FiveByFourAspectRatio ? 10 : 16;

            leftPanelX = panelXScaled;
            // xr is the left edge of the right panel, measured back from the scaled window width;
            // the canvas must fit between the end of the left panel plus gap and xr minus gap.
            int xr = GameBase.WindowWidthScaled - spriteRightMargin - rightPanelW;
            int leftEdge = leftPanelX + leftPanelW + gap;
            int rightEdge = xr - gap;
            int freeW = rightEdge - leftEdge;
            // Worked case (not 5:4) with a scaled window of 640x480: xr = 640-10-100 = 530,
            // leftEdge = 10+175+16 = 201, rightEdge = 514, freeW = 313, then canvasSide =
            // min(MaxCanvasSide, 313, 390).
            int canvasSide = Math.Min(MaxCanvasSide, freeW);
            canvasSide = Math.Min(canvasSide, GameBase.WindowHeightScaled - 90);
            // canvasSide only decides the horizontal centring here; any leftover free width is
            // split evenly on both sides. The textures below are sized from MaxCanvasSide, not
            // canvasSide.
            CanvasLeft = leftEdge + (freeW - canvasSide) / 2;
            CanvasTop = 60;
            gridN = (int)size;
            canvasRect = new Rectangle(CanvasLeft, CanvasTop, MaxCanvasSide, MaxCanvasSide);

            // Back button handler: leaves at once when nothing worth keeping exists, otherwise
            // asks for confirmation first. Either way it returns to the main menu if that is where
            // the painter was entered from, else to the Special mode.
            backButton = new BackButton(
                delegate
                {
                    // Ignored while a dialog, overlay or chat window is showing, so one click
                    // cannot open a second dialog or leave underneath one.
                    if (overlayOpen || ChatEngine.IsVisible) return;

                    // Confirmation is skipped when the canvas was never edited or currently has no
                    // opaque pixels, since nothing would be lost.
                    if (!_everEdited || _opaqueCount == 0)
                    {
                        BanchoClient.UpdateStatus();
                        if (lastMode == OsuModes.Menu)
                        {
                            GameBase.ChangeMode(OsuModes.Menu);
                        }
                        else
                        {
                            GameBase.ChangeMode(OsuModes.Special);
                        }
                        return;
                    }
                    
                    // Setting overlayOpen blocks the other guarded buttons until the dialog has
                    // closed.
                    overlayOpen = true;
                    AudioEngine.PlaySample(AudioEngine.s_MenuBack, true);

                    pDialog dialog = new pDialog(
                        "Are you sure you want to leave?\n" +
                        "All unsaved changes will be lost.",
                        true,
                        false);

                    dialog.AddOption("Yes", Color.YellowGreen,
                        delegate
                        {
                            BanchoClient.UpdateStatus();
                            if (lastMode == OsuModes.Menu)
                            {
                                GameBase.ChangeMode(OsuModes.Menu);
                            }
                            else
                            {
                                GameBase.ChangeMode(OsuModes.Special);
                            }
                        }
                    );

                    // A null action means Cancel only closes the dialog; the Closed handler below
                    // still runs.
                    dialog.AddOption(LocalisationManager.GetString(OsuString.General_Cancel), Color.Red, null);

                    dialog.Closed += delegate
                    {
                        // The flag is cleared 250 ms after the dialog closes rather than at once,
                        // so input arriving in that short window is still rejected by the guards.
                        GameBase.Scheduler.AddDelayed(() =>
                        {
                            overlayOpen = false;
                        }, 250);
                    };

                    GameBase.ShowDialog(dialog);
                }, true, false
            );
            uiSpriteManager.Add(backButton.SpriteCollection);

            // The global menu background and a near-invisible tint are only added when the
            // background source is not CrossMenuBar.
            if (ConfigManager.sBackgroundImageSource != Menu.BackgroundImageSource.CrossMenuBar)
            {
                pSprite bgTint = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft,
                    ClockTypes.Game, new Vector2(0, 0), 0.001f, true, Color.TransparentBlack)
                {
                    CurrentAlpha = 0.001f,
                    UseVectorScale = true,
                    VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled),
                    CurrentScale = BASE_UI_SCALE
                };
                bgSpriteManager.Add(bgTint);

                // Unsubscribing before subscribing keeps exactly one handler attached even though
                // BuildUI runs again on every size change.
                Menu.BackgroundChanged -= OnGlobalBackgroundChanged;
                Menu.BackgroundChanged += OnGlobalBackgroundChanged;
                pSprite globalBg = Menu.MakeBackgroundSprite();
                localBackground = globalBg;
                bgSpriteManager.Add(globalBg);
            }

            // The dim overlay is ensured and reapplied on every build because bgSpriteManager
            // content may have just been replaced.
            EnsureBgDimOverlay();
            SetBackgroundDim(_bgDimPercent);

            // Small clickable sprite in the top-left corner; its click goes to GaldaRex_OnClick.
            GaldaRex = new pSprite(SkinManager.LoadCurrentMode("options-GaldaRex"),
                FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                new Vector2(17.5f, 17.5f), 0.69f, true, Color.White)
            {
                CurrentScale = 0.085f,
                IsClickable = true
            };

            GaldaRex.OnClick += GaldaRex_OnClick;

            uiSpriteManager.Add(GaldaRex);

            BuildShowcaseDataIfNeeded();

            // Title/subtitle
            var title = new pText("Mr. Ladybug Painter", 24f, new Vector2(32.5f, 3), 0.955f, true, Color.White);
            uiSpriteManager.Add(title);

            var subtitle = new pText("Now you can draw Mr. Ladybug!", 14f, new Vector2(5, 32), 0.955f, true, Color.White);
            uiSpriteManager.Add(subtitle);

            // Opaque black strip across the full width, 52 scaled pixels tall, behind the title
            // and subtitle.
            var topHeader = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft,
                ClockTypes.Game, new Vector2(0, 0), 0.68f, true, Color.TransparentBlack)
            {
                CurrentAlpha = 1,
                UseVectorScale = true,
                VectorScale = new Vector2(GameBase.WindowWidthScaled, 52),
                CurrentScale = BASE_UI_SCALE
            };
            uiSpriteManager.Add(topHeader);

            gridN = (int)size;
            canvasRect = new Rectangle(CanvasLeft, CanvasTop, MaxCanvasSide, MaxCanvasSide);

            // The checkerboard is drawn into its own texture the size of canvasRect, one flat
            // colour per grid cell.
            pTexture texGrid = new pTexture(canvasRect.Width, canvasRect.Height);
            Color[] checker = new Color[canvasRect.Width * canvasRect.Height];

            // Integer cell size: for a 512-pixel side and gridN 32, cellPx is 16. If the side is
            // not a multiple of gridN, the pixels past gridN*cellPx on each row and column keep
            // their default value.
            int cellPx = canvasRect.Width / gridN;
            for (int y = 0; y < gridN; y++)
            {
                for (int x = 0; x < gridN; x++)
                {
                    // Cells where x+y is even use the lighter grey, giving the alternating
                    // pattern; cell (0,0) is light and (1,0) is dark.
                    bool light = ((x + y) & 1) == 0;
                    for (int py = 0; py < cellPx; py++)
                    {
                        for (int px = 0; px < cellPx; px++)
                        {
                            // The row stride is gridN*cellPx pixels. idx is the first pixel of
                            // cell (x,y), and px + py*stride steps inside it. With gridN 16 and
                            // cellPx 32, cell (1,0) starts at 32 and cell (0,1) at 32*512 = 16384.
                            int idx = (x + y * gridN * cellPx) * cellPx;

                            checker[idx + (px + py * gridN * cellPx)] = light
                                ? new Color(48, 48, 48, 255)
                                : new Color(64, 64, 64, 255);
                        }
                    }
                }
            }

            texGrid.SetData(checker);
            gridSprite = new pSprite(texGrid, FieldTypes.Standard, OriginTypes.TopLeft,
                ClockTypes.Game, new Vector2(CanvasLeft, CanvasTop), 0.5f, true, Color.White);
            canvasSpriteManager.Add(gridSprite);

            // Applies the saved grid setting without animation, since the sprite was just created.
            ApplyGridVisibility(ConfigManager.sPainterShowGridSpaces, animated: false);

            // A fresh array holds only default colours, so the drawing surface starts fully
            // transparent at the same size and position as the grid.
            pTexture texCanvas = new pTexture(canvasRect.Width, canvasRect.Height);
            Color[] transparent = new Color[canvasRect.Width * canvasRect.Height];
            texCanvas.SetData(transparent);
            canvasSprite = new pSprite(texCanvas, FieldTypes.Standard, OriginTypes.TopLeft,
                ClockTypes.Game, new Vector2(CanvasLeft, CanvasTop), 0.6f, true, Color.White);
            canvasSpriteManager.Add(canvasSprite);

            // Selection highlight starts with zero vector scale and is therefore invisible until a
            // selection gives it a size; its depth of 0.7 differs from the grid (0.5) and canvas
            // (0.6) so the three keep a fixed stacking order.
            selectionSprite = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft,
                ClockTypes.Game, Vector2.Zero, 0.7f, true, new Color(127, 127, 255, 128))
            {
                UseVectorScale = true,
                VectorScale = Vector2.Zero
            };
            canvasSpriteManager.Add(selectionSprite);

            // Partitions and layers are built after gridN and canvasRect are set, because both use
            // the new grid size.
            BuildPartitions(canvasRect, gridN);
            InitLayers();

            // One entry per grid cell, used by the selection tool while dragging; the arrays are
            // reallocated because gridN may have changed.
            dragBaseCells = new Color[gridN * gridN];
            dragCells = new Color[gridN * gridN];

            // Sprite scale is the view zoom divided by the base UI scale, and both canvas sprites
            // get the same scale and pan offset so they stay aligned.
            float scale = (_zoom / BASE_UI_SCALE);
            gridSprite.CurrentScale = scale;
            canvasSprite.CurrentScale = scale;
            gridSprite.CurrentPosition = new Vector2(CanvasLeft, CanvasTop) + _pan;
            canvasSprite.CurrentPosition = new Vector2(CanvasLeft, CanvasTop) + _pan;

            int basePx = leftPanelX;
            int baseY = canvasRect.Top;

            // One button per ToolMode value, in the enum's declared order.
            var tools = (ToolMode[])Enum.GetValues(typeof(ToolMode));
            toolButtons = new ToolBtn[tools.Length];

            // Cleared before refilling, because the previous build's tool button sprites no longer
            // exist.
            _toolBtnSprites.Clear();

            var toolsText = new pText("Tools", 16f, new Vector2(basePx, baseY), 0.71f, true, Color.White);
            uiSpriteManager.Add(toolsText);
            baseY += 20;

            for (int i = 0; i < tools.Length; i++)
            {
                var t = tools[i];
                int xpos = basePx;
                int ypos = baseY;

                // The Fill tool starts a new row: it returns to the left panel edge, 26 pixels
                // below the first row. Tools after it in the enum continue to its right on that
                // second row.
                if (t == ToolMode.Fill)
                {
                    xpos = leftPanelX;
                    ypos += 26;
                }

                // Each tool gets a skin icon name, a tooltip with its keyboard shortcut and a
                // space-padded title that leaves room for the icon on the left of the button.
                string iconName = "";
                string iconDesc = "";
                string iconTitle = "";

                switch (t)
                {
                    case ToolMode.Brush:
                        iconName = "painter-draw";
                        iconDesc = "Draw pixels on the canvas.\nShortcut: D";
                        iconTitle = "     Draw";
                        break;

                    case ToolMode.Fill:
                        iconName = "painter-fill";
                        iconDesc = "Fill pixels on the canvas.\nShortcut: F";
                        iconTitle = "     Fill";
                        break;

                    case ToolMode.Eyedropper:
                        iconName = "painter-eyedropper";
                        iconDesc = "Select any color on the canvas to set as your brush color.\nShortcut: P";
                        iconTitle = "      Pick";
                        break;

                    case ToolMode.Selection:
                        iconName = "painter-selection";
                        iconDesc = "Drag on the canvas to select pixels and move them around.\nShortcut: S";
                        iconTitle = "     Selection";
                        break;
                }

                var activeColor = new Color(160, 60, 60, 200);

                // t is declared inside the loop body, so each button's delegate captures its own
                // tool value rather than the last one.
                pButton btn = new pButton(
                    iconTitle,
                    new Vector2(xpos, ypos),
                    new Vector2(85f, 20f),
                    0.7f,
                    activeColor,
                    delegate
                    {
                        // Tool changes are ignored while a dialog or chat is open.
                        if (overlayOpen || ChatEngine.IsVisible) return;
                        SetTool(t);
                    }
                );
                btn.ToolTip = iconDesc;
                uiSpriteManager.Add(btn.SpriteCollection);
                // These sprites are kept in _toolBtnSprites, separate from the general UI list, so
                // the tool buttons can be reached as a group.
                foreach (var s in btn.SpriteCollection) _toolBtnSprites.Add(s);

                // The icon's x offset within the 85-pixel button differs per tool to sit beside
                // its padded title; y is always 10 below the button top.
                var icon = new pSprite(SkinManager.Load(iconName), FieldTypes.Standard, OriginTypes.Centre,
                    ClockTypes.Game, new Vector2(t == ToolMode.Selection ? xpos + 13 : t == ToolMode.Brush ? xpos + 25 : t == ToolMode.Fill ? xpos + 31 : xpos + 29, ypos + 10), 0.71f, true, Color.White);

                icon.CurrentScale = 0.7f;

                uiSpriteManager.Add(icon);
                // The icon is also added to the button's sprite collection so it belongs to that
                // button's sprites.
                btn.SpriteCollection.Add(icon);

                toolButtons[i] = new ToolBtn { Btn = btn, Icon = icon };

                int colWidth = 94;

                // After Fill, the next column continues from Fill's own position and row;
                // otherwise the column simply moves 94 pixels right.
                if (t == ToolMode.Fill)
                {
                    basePx = xpos + colWidth;
                    baseY = ypos;
                }
                else
                {
                    basePx += colWidth;
                }
            }

            // Applied only after every button exists so the current tool can be shown as active.
            // ResetSelection drops any selection belonging to the old canvas.
            SetTool(currentTool);
            ResetSelection();

            baseY += 28;
            basePx = leftPanelX;

            var actionsText = new pText("Actions", 16f, new Vector2(basePx, baseY), 0.71f, true, Color.White);
            uiSpriteManager.Add(actionsText);
            baseY += 20;
            
            // Undo and Redo are guarded by showcaseOpen and chat, not overlayOpen, unlike the tool
            // and back buttons.
            undoBtn = new pButton(
                "     Undo",
                new Vector2(basePx, baseY),
                new Vector2(85f, 20f),
                0.7f,
                new Color(80, 120, 200, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    UndoLastStroke();
                }
            );

            undoBtn.ToolTip = "Undoes any previous action.\nShortcut: Control + Z";

            uiSpriteManager.Add(undoBtn.SpriteCollection);

            pSprite undoIcon = new pSprite(SkinManager.Load("painter-undo"), FieldTypes.Standard, OriginTypes.Centre,
                ClockTypes.Game, new Vector2(basePx + 24, baseY + 11), 0.71f, true, Color.White);
            undoIcon.CurrentScale = 0.7f;

            uiSpriteManager.Add(undoIcon);

            basePx += 95;

            redoBtn = new pButton(
                "     Redo",
                new Vector2(basePx, baseY),
                new Vector2(85f, 20f),
                0.7f,
                new Color(20, 160, 160, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    RedoLastStroke();
                }
            );

            redoBtn.ToolTip = "Redoes any previously undone action.\nShortcut: Control + R / Control + Y / Control + Shift + Z";

            uiSpriteManager.Add(redoBtn.SpriteCollection);

            // Redo reuses the undo icon texture, mirrored horizontally.
            pSprite redoIcon = new pSprite(SkinManager.Load("painter-undo"), FieldTypes.Standard, OriginTypes.Centre,
                ClockTypes.Game, new Vector2(basePx + 24, baseY + 11), 0.71f, true, Color.White);
            redoIcon.SpriteEffect = SpriteEffects.FlipHorizontally;
            redoIcon.CurrentScale = 0.7f;

            uiSpriteManager.Add(redoIcon);

            baseY += 28;
            basePx = leftPanelX;

            var paletteText = new pText("Color Palette", 16f, new Vector2(basePx, baseY), 0.71f, true, Color.White);
            uiSpriteManager.Add(paletteText);

            basePx += 2;
            baseY += 19;

            // Any dropdown from a previous build is disposed first; a failure while disposing is
            // ignored so the rebuild continues.
            if (_paletteDropdown != null)
            {
                try { _paletteDropdown.Dispose(); } catch { }
                _paletteDropdown = null;
            }

            // Ensure "Recent" is initialized
            InitRecentPaletteIfNeeded();

            // Palette picker starts on Default. Each option carries its ColorPaletteType as the
            // value passed to OnSelect.
            _paletteDropdown = DropdownFactory.Create(
                DropdownStyle.ClassicPreferred,
                uiSpriteManager,
                "Default",
                new Vector2(basePx, baseY),
                120f,
                0.75f,
                false,
                false
            );

            _paletteDropdown.AddOption("Default", ColorPaletteType.Default);
            _paletteDropdown.AddOption("Custom", ColorPaletteType.Custom);
            _paletteDropdown.AddOption("Recent", ColorPaletteType.Recent);
            _paletteDropdown.AddOption("Reds", ColorPaletteType.Reds);
            _paletteDropdown.AddOption("Blues", ColorPaletteType.Blues);
            _paletteDropdown.AddOption("Greens", ColorPaletteType.Greens);
            _paletteDropdown.AddOption("Yellows", ColorPaletteType.Yellows);
            _paletteDropdown.AddOption("Oranges", ColorPaletteType.Oranges);
            _paletteDropdown.AddOption("Purples/Violets", ColorPaletteType.Purples);
            _paletteDropdown.AddOption("Browns/Earth", ColorPaletteType.Browns);
            _paletteDropdown.AddOption("Teals/Turquoises", ColorPaletteType.Teals);

            _paletteDropdown.SetSelected(ColorPaletteType.Default, true);

            // Any value that is not a ColorPaletteType falls back to Default; the swatch grid is
            // then rebuilt for the chosen palette.
            _paletteDropdown.OnSelect += (val, _) =>
            {
                _activePalette = val is ColorPaletteType t ? t : ColorPaletteType.Default;
                RebuildPaletteGrid(false);
            };

            // The custom palette is reset to the 28 default colours first, then overwritten by
            // whatever was saved in the configuration.
            for (int i = 0; i < _customPalette28.Length; i++) _customPalette28[i] = DefaultPalette28[i];
            for (int i = 0; i < _customNames28.Length; i++)
            {
                // Missing or empty names get a 1-based placeholder, so index 0 becomes "Color1"
                // and index 27 becomes "Color28".
                if (_customNames28[i] == null || _customNames28[i].Length==0) _customNames28[i] = $"Color{i + 1}";
            }

            osu.Configuration.ConfigManager.GetPainterCustomPalette(out var cols, out var names);
            if (cols != null && cols.Length > 0)
            {
                // At most 28 saved colours are copied; a shorter saved list leaves the remaining
                // entries at their defaults, e.g. 10 saved colours replace entries 0 to 9 only.
                int n = Math.Min(28, cols.Length);
                for (int i = 0; i < n; i++) _customPalette28[i] = cols[i];
            }

            if (names != null && names.Length > 0)
            {
                int n = Math.Min(28, names.Length);
                // An empty saved name keeps the existing or placeholder name instead of blanking
                // it.
                for (int i = 0; i < n; i++) _customNames28[i] = string.IsNullOrEmpty(names[i]) ? _customNames28[i] : names[i];
            }

            // Cleared just before the first grid build of this pass, so RebuildPaletteGrid(true)
            // creates the extra palette controls again.
            _paletteExtrasBuilt = false;

            RebuildPaletteGrid(true);

            // ---------- Coordinate readout below the canvas ----------
            baseY += 24;
            // Dark box with a centred text label fixed at an offset from the canvas's top-left
            // corner; the label's text starts empty.
            coordBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft,
                ClockTypes.Game, new Vector2(CanvasLeft + 253.75f, CanvasTop + 325), 0.69f, true,
                new Color(0, 0, 0, 160));
            coordBg.VectorScale = new Vector2(106f, 24f);
            coordBg.UseVectorScale = true;
            uiSpriteManager.Add(coordBg);
            coordLabel = new pText("", 16f, new Vector2(CanvasLeft + 253.75f + 33f, CanvasTop + 319 + 5), 0.7f, true, Color.White);
            coordLabel.OriginType = OriginTypes.TopCentre;
            uiSpriteManager.Add(coordLabel);
            _lastCoordText = null;

            // The bottom row of dropdowns starts 30 pixels left of the canvas and moves right by
            // 90, 100 and 90 pixels for the following controls.
            int midX = canvasRect.Left - 30;
            baseY += 200;

            var sizeText = new pText("Canvas size", 16f, new Vector2(midX - 2, baseY - 17), 0.71f, true, Color.White);
            uiSpriteManager.Add(sizeText);

            if (_sizeDropdown != null)
            {
                try { _sizeDropdown.Dispose(); } catch { }
                _sizeDropdown = null;
            }

            _sizeDropdown = DropdownFactory.Create(
                DropdownStyle.ClassicPreferred,
                uiSpriteManager,
                "",
                new Vector2(midX, baseY),
                80f,
                0.75f,
                true,
                false
            );

            _sizeDropdown.AddOption("16 x 16", 16);
            _sizeDropdown.AddOption("32 x 32", 32);
            _sizeDropdown.AddOption("64 x 64", 64);
            _sizeDropdown.AddOption("128 x 128", 128);
            _sizeDropdown.AddOption("256 x 256", 256);
            _sizeDropdown.AddOption("512 x 512", 512);

            // Read once at build time and captured by the handler below; it is compared against
            // each new choice to detect a real change.
            int currentSize = (int)ConfigManager.sPainterCanvasSize;

            _sizeDropdown.SetSelected(currentSize, true);

            _sizeDropdown.OnSelect += delegate (object val, EventArgs _)
            {
                // A non-int value is treated as the current size, which the next check then
                // ignores.
                int chosen = val is int ? (int)val : currentSize;

                if (chosen == currentSize)
                    return;

                // The size is stored and the UI rebuilt straight away when nothing on the canvas
                // would be lost; otherwise a confirmation dialog is shown first.
                if (!_everEdited || _opaqueCount == 0)
                {
                    ConfigManager.sPainterCanvasSize = (PainterCanvasSize)chosen;
                    // Rebuilding clears undo history, strokes and the canvas at the end of
                    // BuildUI, which is why the dialog warns that the canvas will be cleared.
                    BuildUI((PainterCanvasSize)chosen);
                    return;
                }

                overlayOpen = true;

                pDialog dialog = new pDialog(
                    "Change resolution?\n" +
                    "Changing size will clear the canvas.",
                    true,
                    false);

                dialog.AddOption("Change", Color.YellowGreen,
                    delegate
                    {
                        ConfigManager.sPainterCanvasSize = (PainterCanvasSize)chosen;
                        BuildUI((PainterCanvasSize)chosen);
                    }
                );

                dialog.AddOption("Cancel", Color.Red,
                    delegate
                    {
                        // Cancelling puts the dropdown back on the size still in use, so the
                        // displayed choice matches the canvas.
                        _sizeDropdown.SetSelected(currentSize, true);
                    }
                );

                // Unlike the back and reset dialogs, this flag is cleared immediately on close,
                // with no delay.
                dialog.Closed += delegate { overlayOpen = false; };

                GameBase.ShowDialog(dialog);
            };

            // ------- Export size dropdown ------- //
            midX += 90;

            var exportSizeText = new pText("Export size", 16f, new Vector2(midX - 2, baseY - 17), 0.71f, true, Color.White);
            uiSpriteManager.Add(exportSizeText);

            try { _exportSizeDropdown?.Dispose(); } catch { }
            _exportSizeDropdown = DropdownFactory.Create(
                DropdownStyle.ClassicPreferred,
                uiSpriteManager,
                "Original Size",
                new Vector2(midX, baseY),
                90f,
                0.75f,
                true,
                false
            );

            _exportSizeDropdown.AddOption("Original Size", ExportImageSize.Original);
            _exportSizeDropdown.AddOption("512 x 512", ExportImageSize.S512);
            _exportSizeDropdown.AddOption("1024 x 1024", ExportImageSize.S1024);
            _exportSizeDropdown.AddOption("2048 x 2048", ExportImageSize.S2048);
            _exportSizeDropdown.AddOption("4096 x 4096", ExportImageSize.S4096);
            // The dropdown starts on the saved export size; choices are written straight back to
            // the configuration.
            _exportSizeDropdown.SetSelected(ConfigManager.sPainterExportImageSize, true);

            _exportSizeDropdown.OnSelect += (value, _) =>
            {
                ExportImageSize mode = ExportImageSize.Original;
                // If the value cannot be cast to ExportImageSize the exception is swallowed and
                // Original is saved instead.
                try { mode = (ExportImageSize)value; }
                catch { }
                ConfigManager.sPainterExportImageSize = mode;
            };

            // ------- Export format dropdown ------- //
            midX += 100;

            var exportFormatText = new pText("Format", 16f, new Vector2(midX - 2, baseY - 17), 0.71f, true, Color.White);
            uiSpriteManager.Add(exportFormatText);

            try { _exportFormatDropdown?.Dispose(); } catch { }
            _exportFormatDropdown = DropdownFactory.Create(
                DropdownStyle.ClassicPreferred,
                uiSpriteManager,
                "PNG",
                new Vector2(midX, baseY),
                80f,
                0.75f,
                true,
                false
            );

            _exportFormatDropdown.AddOption("PNG", ExportImageFormat.Png);
            _exportFormatDropdown.AddOption("JPEG (JPG)", ExportImageFormat.Jpeg);
            _exportFormatDropdown.AddOption("BMP", ExportImageFormat.Bmp);
            _exportFormatDropdown.AddOption("GIF", ExportImageFormat.Gif);
            _exportFormatDropdown.AddOption("TIFF", ExportImageFormat.Tiff);
            _exportFormatDropdown.AddOption("ICO", ExportImageFormat.Ico);

            // Same pattern as export size: saved format preselected, and a failed cast falls back
            // to PNG.
            _exportFormatDropdown.SetSelected(ConfigManager.sPainterExportImageFormat, true);

            _exportFormatDropdown.OnSelect += (value, _) =>
            {
                ExportImageFormat format = ExportImageFormat.Png;
                try { format = (ExportImageFormat)value; }
                catch { }
                ConfigManager.sPainterExportImageFormat = format;
            };

            // ------ Grid checkbox ------- //
            midX += 90;

            // The grid toggle stores its state in the configuration and shows or hides the
            // checkerboard with an animation.
            gridSpaces = new pCheckbox(uiSpriteManager, "Grid Spaces", new Vector2(midX, baseY - 20), 0.8f, false);
            gridSpaces.Tooltip = "Toggle the grid spaces on the canvas";
            gridSpaces.OnCheckChanged += (_, __) =>
            {
                // Changes are ignored while the showcase, the layers overlay or chat is open.
                if (showcaseOpen || layersOverlayOpen || ChatEngine.IsVisible) return;

                bool wasChecked = gridSpaces.Checked;
                ConfigManager.sPainterShowGridSpaces = wasChecked;

                ApplyGridVisibility(wasChecked, animated: true);
            };
            // Initial checked state is taken from the configuration after the handler has been
            // attached.
            gridSpaces.Checked = ConfigManager.sPainterShowGridSpaces;

            // ------- Invert mouse movement checkbox ------- //
            invertMovement = new pCheckbox("Invert Movement", new Vector2(midX, baseY - 1), 0.8f, false);
            invertMovement.Tooltip = "Invert the direction that the canvas moves with the arrow key";
            invertMovement.OnCheckChanged += (_, __) =>
            {
                if (showcaseOpen || layersOverlayOpen || ChatEngine.IsVisible) return;

                bool wasChecked = invertMovement.Checked;
                // Only the configuration is updated here; the arrow-key panning code reads this
                // setting.
                ConfigManager.sPainterInvertCanvasMovement = wasChecked;
            };
            invertMovement.Checked = ConfigManager.sPainterInvertCanvasMovement;
            uiSpriteManager.Add(invertMovement.SpriteCollection);

            midX = canvasRect.Left - 33;
            baseY += 20;

            // Second action row, 20 pixels lower and starting 33 pixels left of the canvas:
            // import, reset, save image and the two project-file exports.
            importImageBtn = new pButton(
                "Import .MRLBPI",
                new Vector2(midX, baseY),
                new Vector2(110f, 20f),
                0.7f,
                new Color(90, 120, 200, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    ImportPixelIconText();
                }
            );

            importImageBtn.ToolTip = "Import Mr. Ladybug Painter project files";

            uiSpriteManager.Add(importImageBtn.SpriteCollection);

            // ------ Reset button ------ //
            midX += 115;

            resetBtn = new pButton(
                "Reset",
                new Vector2(midX, baseY),
                new Vector2(70f, 20f),
                0.7f,
                new Color(200, 80, 50, 200),
                delegate
                {
                    // Reset follows the same pattern as leaving: immediate when the canvas is
                    // unedited or empty, confirmed otherwise, with overlayOpen held until 250 ms
                    // after the dialog closes.
                    if (overlayOpen || ChatEngine.IsVisible) return;

                    if (!_everEdited || _opaqueCount == 0)
                    {
                        ResetCanvas();
                        return;
                    }

                    overlayOpen = true;

                    pDialog dialog = new pDialog(
                        "Reset canvas?\n" +
                        "This will clear all pixels to transparent.",
                        true,
                        false);

                    dialog.AddOption("Reset", Color.YellowGreen,
                        delegate
                        {
                            ResetCanvas();
                        }
                    );

                    dialog.AddOption("Cancel", Color.Red, null);

                    dialog.Closed += delegate
                    {
                        GameBase.Scheduler.AddDelayed(() =>
                        {
                            overlayOpen = false;
                        }, 250);
                    };

                    GameBase.ShowDialog(dialog);
                }
            );

            resetBtn.ToolTip = "Clears the canvas entirely for starting from scratch.\nCannot be undone";

            uiSpriteManager.Add(resetBtn.SpriteCollection);

            midX += 74;

            saveImageBtn = new pButton(
                "Save Image",
                new Vector2(midX, baseY),
                new Vector2(80f, 20f),
                0.7f,
                new Color(60, 160, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    ExportImage();
                }
            );

            saveImageBtn.ToolTip = "Export your canvas as an image";

            uiSpriteManager.Add(saveImageBtn.SpriteCollection);

            midX += 84;

            exportPixelIconBtn = new pButton(
                "Save as .MRLBPI",
                new Vector2(midX, baseY),
                new Vector2(110f, 20f),
                0.7f,
                new Color(60, 160, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    ExportPixelIconV3();
                }
            );

            exportPixelIconBtn.ToolTip = "Export canvas as a Mr. Ladybug Painter project file";

            uiSpriteManager.Add(exportPixelIconBtn.SpriteCollection);

            // The legacy export button sits under the main project export button at half its
            // height and uses the older ExportPixelIcon path.
            exportPixelIconLegacyBtn = new pButton(
                "Save as legacy .MRLBPI",
                new Vector2(midX, baseY + 22),
                new Vector2(110f, 10f),
                0.7f,
                new Color(60, 160, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    ExportPixelIcon();
                }
            );

            exportPixelIconLegacyBtn.ToolTip = "Export canvas as a legacy Mr. Ladybug Painter project file";

            uiSpriteManager.Add(exportPixelIconLegacyBtn.SpriteCollection);

            // Right panel column starts at xr, the same edge used to size the free canvas area.
            int rx = xr;
            int ry = canvasRect.Top;

            // ---------- Header: View ----------
            var viewHeader = new pText("View", 16f, new Vector2(rx - 1, ry), 0.71f, true, Color.White);
            uiSpriteManager.Add(viewHeader);
            ry += 18;

            // ---------- Row: Reset View button ----------
            viewResetBtn = new pButton(
                "Reset View",
                new Vector2(rx, ry),
                new Vector2(80f, 20f),
                0.7f,
                new Color(80, 80, 160, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    // Restores zoom to 1 and removes all panning, then applies the transform to
                    // the sprites.
                    _zoom = 1f; _pan = Vector2.Zero; ApplyViewTransform();
                }
            );
            viewResetBtn.ToolTip = "Resets the position and zoom of the canvas.\nShortcut: Home";

            uiSpriteManager.Add(viewResetBtn.SpriteCollection);

            ry += 28;

            // ---------- Header: Zoom ----------
            var zoomHeader = new pText("Zoom", 16f, new Vector2(rx, ry), 0.71f, true, Color.White);
            uiSpriteManager.Add(zoomHeader);
            ry += 18;

            // ---------- Row: Zoom dropdown ----------

            try { _zoomDropdown?.Dispose(); } catch { }
            // Zoom presets are absolute levels from 50% to 800%, with 100% selected at start.
            _zoomDropdown = DropdownFactory.Create(
                DropdownStyle.ClassicPreferred,
                uiSpriteManager,
                "100%",
                new Vector2(rx + 2, ry),
                75f,
                0.75f,
                false,
                false
            );

            _zoomDropdown.AddOption("50%", 0.5f);
            _zoomDropdown.AddOption("100%", 1f);
            _zoomDropdown.AddOption("200%", 2f);
            _zoomDropdown.AddOption("400%", 4f);
            _zoomDropdown.AddOption("800%", 8f);

            _zoomDropdown.SetSelected(1f, true);

            _zoomDropdown.OnSelect += (v, _) =>
            {
                // The chosen absolute zoom is turned into a ratio of the current one, e.g. from
                // 200% to 800% gives factor 8/2 = 4, matching how the zoom buttons pass a step
                // ratio to ZoomAtCenter.
                float target = (v is float f) ? f : 1f;
                float factor = target / _zoom;
                ZoomAtCenter(factor);
                ApplyViewTransform();
            };

            // The pan buttons form a cross around (rx, ry): Up and Down 18 pixels above and below,
            // Left and Right 28 pixels to either side, narrower on 5:4 screens.
            rx += FiveByFourAspectRatio ? 24 : 29;
            ry += 42;

            // Each pan button click moves the canvas by 64 pixels in its direction; the value is
            // captured by all four delegates.
            float clickPan = 64f;

            btnUp = new pButton(
                "Up",
                new Vector2(rx, ry - 18),
                new Vector2(FiveByFourAspectRatio ? 30 : 50, 15f),
                0.7f,
                new Color(60, 60, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    PanByPixels(0f, -clickPan);
                }
            );

            btnUp.ToolTip = "Moves the canvas up.\nShortcut: Up Arrow";

            uiSpriteManager.Add(btnUp.SpriteCollection);
            btnDown = new pButton(
                "Down",
                new Vector2(rx, ry + 18),
                new Vector2(FiveByFourAspectRatio ? 30 : 50, 15f),
                0.7f,
                new Color(60, 60, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    PanByPixels(0f, clickPan);
                }
            );

            btnDown.ToolTip = "Moves the canvas down.\nShortcut: Down Arrow";

            uiSpriteManager.Add(btnDown.SpriteCollection);
            btnLeft = new pButton(
                "Left",
                new Vector2(rx - 28, ry),
                new Vector2(FiveByFourAspectRatio ? 30 : 50, 15f),
                0.7f,
                new Color(60, 60, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    PanByPixels(-clickPan, 0f);
                }
            );

            btnLeft.ToolTip = "Moves the canvas left.\nShortcut: Left Arrow";
            uiSpriteManager.Add(btnLeft.SpriteCollection);
            btnRight = new pButton(
                "Right",
                new Vector2(rx + 28, ry),
                new Vector2(FiveByFourAspectRatio ? 30 : 50, 15f),
                0.7f,
                new Color(60, 60, 60, 200),
                delegate
                {
                    if (overlayOpen || ChatEngine.IsVisible) return;
                    PanByPixels(clickPan, 0f);
                }
            );

            btnRight.ToolTip = "Moves the canvas right.\nShortcut: Right Arrow";
            uiSpriteManager.Add(btnRight.SpriteCollection);

            ry += 44;
            rx = xr;
            btnPlus = new pButton(
                "Zoom In",
                new Vector2(rx, ry),
                new Vector2(50f, 15f),
                0.7f,
                new Color(60, 160, 60, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    // Zoom In multiplies by ZOOM_STEP and Zoom Out by its reciprocal, so one click
                    // of each returns to the starting zoom apart from rounding.
                    ZoomAtCenter(ZOOM_STEP); ApplyViewTransform();
                }
            );

            btnPlus.ToolTip = "Zooms the canvas in.\nShortcut: +";
            uiSpriteManager.Add(btnPlus.SpriteCollection);

            // On 5:4 screens Zoom Out goes under Zoom In; otherwise it sits 54 pixels to the right
            // on the same row.
            if (FiveByFourAspectRatio)
            {
                ry += 24;
            }
            else
            {
                rx += 54;
            }

            btnMinus = new pButton(
                "Zoom Out",
                new Vector2(rx, ry),
                new Vector2(50f, 15f),
                0.7f,
                new Color(60, 160, 60, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    ZoomAtCenter(1f / ZOOM_STEP); ApplyViewTransform();
                }
            );

            btnMinus.ToolTip = "Zooms the canvas out.\nShortcut: -";
            uiSpriteManager.Add(btnMinus.SpriteCollection);

            rx = xr;
            ry += 24;

            brushSizeLabel = new pText("Brush Size", 16f, new Vector2(rx, ry), 0.71f, true, Color.White);
            brushSizeLabel.ToolTip = "Change the size of your brush for drawing.\nShortcut: [ and ]";
            brushSizeLabel.IsClickable = true;
            brushSizeLabel.CurrentScale = 0.9f;

            uiSpriteManager.Add(brushSizeLabel);

            // The value label starts with the current brush size and is updated by the slider's
            // handler.
            brushSizeValue = new pText(brushSize.ToString(), 16f,
                new Vector2(rx + (FiveByFourAspectRatio ? 62 : 86), ry),
                0.71f, true, Color.White);
            brushSizeValue.CurrentScale = 0.9f;

            uiSpriteManager.Add(brushSizeValue);

            ry += 24;

            // Slider for brush size (standard style)
            if (brushSizeSlider == null)
            {
                brushSizeSlider = new pSliderBar(
                    sliderSpriteManager,
                    BrushSizeMin, BrushSizeMax, brushSize,
                    new Vector2(rx, ry),
                    FiveByFourAspectRatio ? 70 : 100,
                    pSliderBar.SliderColorScheme.White,
                    pSliderBar.ImageStyle.SeekbarOver)
                { Visible = true, lineColour = Color.White };

                brushSizeSlider.ValueChanged += delegate(object sender, EventArgs args)
                {
                    // The slider value is rounded and clamped to the brush-size range, e.g. 3.6
                    // becomes 4. Only an actual change updates the field, the saved setting and
                    // the label.
                    int val = (int)Math.Round(brushSizeSlider.current);
                    val = Math.Max(BrushSizeMin, Math.Min(BrushSizeMax, val));

                    if (val != brushSize)
                    {
                        brushSize = val;

                        ConfigManager.sPainterBrushSize = val;

                        if (brushSizeValue != null)
                            brushSizeValue.Text = brushSize.ToString();
                    }
                };

                brushSizeSlider.Tooltip = "Change the size of your brush for drawing.\nShortcut: [ and ]";

                sliderSpriteManager.Add(brushSizeSlider.SpriteCollection);
            }

            ry += 16;

            backgroundDimLabel = new pText("BG Dim", 16f, new Vector2(rx, ry), 0.71f, true, Color.White);
            backgroundDimLabel.ToolTip = "Change the dim applied to the background.";
            backgroundDimLabel.IsClickable = true;
            backgroundDimLabel.CurrentScale = 0.9f;

            uiSpriteManager.Add(backgroundDimLabel);

            backgroundDimValue = new pText(brushSize.ToString(), 16f,
                new Vector2(rx + (FiveByFourAspectRatio ? 50 : 74), ry),
                0.71f, true, Color.White);
            backgroundDimValue.CurrentScale = 0.9f;

            uiSpriteManager.Add(backgroundDimValue);

            ry += 24;

            // Slider for bg dim (standard style)
            if (backgroundDimSlider == null)
            {
                backgroundDimSlider = new pSliderBar(
                    sliderSpriteManager,
                    BackgroundDimMin, BackgroundDimMax, ConfigManager.sPainterBackgroundDim,
                    new Vector2(rx + 3, ry),
                    FiveByFourAspectRatio ? 70 : 100,
                    pSliderBar.SliderColorScheme.White,
                    pSliderBar.ImageStyle.SeekbarOver)
                { Visible = true, lineColour = Color.White };

                backgroundDimSlider.ValueChanged += delegate(object sender, EventArgs args)
                {
                    // Changes are ignored while the slider is hidden.
                    if (backgroundDimSlider == null || !backgroundDimSlider.Visible)
                        return;

                    int val = (int)Math.Round(backgroundDimSlider.current);
                    val = Math.Max(BackgroundDimMin, Math.Min(BackgroundDimMax, val));

                    // Only a value different from the current dim percentage is applied, so
                    // repeated events with the same rounded value do nothing.
                    if (val != _bgDimPercent)
                    {
                        SetBackgroundDim(val);
                    }
                };

                backgroundDimSlider.Tooltip = "Change the dim applied to the background.";
                sliderSpriteManager.Add(backgroundDimSlider.SpriteCollection);
            }
            else
            {
                // If slider already exists, just set its value to current dim without triggering callback
                backgroundDimSlider.SetValue(_bgDimPercent, false);
            }

            // Reapplied after the slider setup so the overlay and value label reflect the current
            // dim even when the slider already existed.
            SetBackgroundDim(_bgDimPercent);

            ry += 16;

            layersBtn = new pButton(
                "Layers",
                new Vector2(rx, ry),
                new Vector2(FiveByFourAspectRatio ? 75 : 101, 17.5f),
                0.4f,
                new Color(80, 120, 180, 200),
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    ToggleLayersOverlay(true);
                }
            );
            layersBtn.ToolTip = "Manage layers, visibility, and active layer.";
            uiSpriteManager.Add(layersBtn.SpriteCollection);

            ry += 24;

            showcaseBtn = new pButton(
                FiveByFourAspectRatio ? "Showcase" : "Drawing Showcase",
                new Vector2(rx, ry),
                new Vector2(FiveByFourAspectRatio ? 75 : 100, 17.5f),
                0.4f,
                new Color(100, 80, 180, 200),
                delegate
                {
                    // Unlike the other overlay buttons, the showcase button has no guard and
                    // always calls ToggleShowcase(true).
                    ToggleShowcase(true);
                }
            );

            showcaseBtn.ToolTip = "See cool artwork made by other users!";

            uiSpriteManager.Add(showcaseBtn.SpriteCollection);

            ry += 24;

            openFolderBtn = new pButton(
                FiveByFourAspectRatio ? "Exports" : "Open Exports Folder",
                new Vector2(rx, ry),
                new Vector2(FiveByFourAspectRatio ? 75 : 100, 16.2f),
                0.4f, Color.MediumOrchid,
                delegate
                {
                    if (showcaseOpen || ChatEngine.IsVisible) return;
                    // Opens the exports folder through a path relative to the working directory.
                    GameBase.ProcessStart(Path.Combine("Exports", "ladybug-painter"));
                }
            );

            openFolderBtn.ToolTip = "View all your exported drawings!";

            uiSpriteManager.Add(openFolderBtn.SpriteCollection);

            // History, the in-progress stroke and the edit flags are reset last. A freshly built
            // canvas has no undo steps, and the back, reset and size-change controls skip their
            // confirmation until something is drawn again.
            _undo.Clear();
            _undo.Clear();
            _redo.Clear();
            _stroke.Clear();
            _strokeMap.Clear();
            _everEdited = false;
            _opaqueCount = 0;

            EnsureTileScratch();

            // The view is reset to zoom 1 with no pan and then applied, which overrides the scale
            // and position set on the canvas sprites earlier in this method.
            _zoom = 1f;
            _pan = Vector2.Zero;
            ApplyViewTransform();
        }
    }
}
