/*
 * Builds and runs the painter's layers overlay, its palette swatch grid and current-brush
 * swatches, and the brush writes that paint the active layer. The layers overlay clears and
 * recreates all of its sprites on every click, so its click handlers end by calling the builder
 * again with the same top and height. A palette swatch click goes through Swatch_OnClick to
 * SelectPaletteColor, which updates the main or alternate color and its swatch through
 * ApplySwatchTexture. Brush painting goes through WriteBrush to WritePixel. WritePixel records
 * each pixel's first old color in _stroke, indexed through _strokeMap, and grows a dirty rectangle
 * through MarkDirtyCell. BeginCanvasDirty resets that rectangle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Online;
using osu.Online.Social;
using osu_common.Helpers;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        /// <summary>
        /// Rebuilds the whole layers overlay at vertical offset oy with height oh, showing up to
        /// four layer cards per page. The Hide/Show, Use and arrow handlers capture oy and oh and
        /// call this method again, so the overlay redraws with the current state.
        /// </summary>
        private void BuildLayersOverlayContent(int oy, int oh)
        {
            // Clearing first keeps each rebuild from stacking duplicate sprites on top of the
            // previous ones.
            layersSpriteManager.Clear(true);
            int screenW = GameBase.WindowWidthScaled;

            layersDimBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0f, oy), 0.8f, true, Colors.ExtraDarkGray);
            layersDimBg.VectorScale = new Vector2(screenW * 2, oh * 2);
            layersDimBg.UseVectorScale = true;
            layersSpriteManager.Add(layersDimBg);

            pText title = new pText("Layers", 20, new Vector2(5, oy + 4), 0.81f, true, Color.White);
            layersSpriteManager.Add(title);

            pText hint = new pText("You can use CTRL + (1-8) to change layers, and CTRL + H to hide and show a layer!", 8, new Vector2(0, oy + 180), 0.81f, true, Color.White);
            hint.Field = FieldTypes.StandardNoScaleSnapTopCentre;
            hint.OriginType = OriginTypes.TopCentre;
            layersSpriteManager.Add(hint);

            pButton closeBtn = new pButton("Close", new Vector2(screenW - 74, oy + 6), new Vector2(70, 20), 0.81f, new Color(180, 60, 60, 200), (s, e) =>
            {
                ToggleLayersOverlay(false);
            });
            layersSpriteManager.Add(closeBtn.SpriteCollection);

            pButton exportBtn = new pButton("Export Layers", new Vector2(screenW - 170, oy + 6), new Vector2(90, 20), 0.81f, new Color(80, 120, 200, 200), (s, e) =>
            {
                ExportAllLayersDebug();
            });
            layersSpriteManager.Add(exportBtn.SpriteCollection);

            // The page count is the ceiling of LayerCount / 4. For example, 8 layers give (8 + 3)
            // / 4 = 2 pages. The saved page is then clamped into that range.
            int perPage = 4;
            int pageCount = (LayerCount + perPage - 1) / perPage;
            if (layersPage < 0) layersPage = 0;
            if (layersPage >= pageCount) layersPage = pageCount - 1;

            pText leftArrow = new pText("<", 20, new Vector2(18, oy + 94), 0.83f, true, Color.White);
            leftArrow.OriginType = OriginTypes.TopCentre;
            leftArrow.IsClickable = true;
            leftArrow.HoverEffect = new Transformation(TransformationType.Fade, 0.8f, 1f, 0, 120);
            leftArrow.OnClick += (s, e) =>
            {
                // Adding pageCount before the modulo wraps backwards. With 2 pages, going left
                // from page 0 gives (0 - 1 + 2) % 2 = 1.
                layersPage = (layersPage - 1 + pageCount) % pageCount;
                BuildLayersOverlayContent(oy, oh);
            };
            layersSpriteManager.Add(leftArrow);
            pText rightArrow = new pText(">", 20, new Vector2(screenW - 20, oy + 94), 0.83f, true, Color.White);
            rightArrow.OriginType = OriginTypes.TopCentre;
            rightArrow.IsClickable = true;
            rightArrow.HoverEffect = new Transformation(TransformationType.Fade, 0.8f, 1f, 0, 120);
            rightArrow.OnClick += (s, e) =>
            {
                layersPage = (layersPage + 1) % pageCount;
                BuildLayersOverlayContent(oy, oh);
            };
            layersSpriteManager.Add(rightArrow);

            int headerH = 48;
            int cardW = 148;
            int cardH = oh - (headerH + 4);
            int cardGap = 0;
            int innerW = cardW - 20;
            int innerH = 128;
            // The last page may hold fewer cards. With 6 layers on page 1, this gives min(4, 6 -
            // 4) = 2.
            int itemsInPage = Math.Min(perPage, LayerCount - layersPage * perPage);
            int totalW = itemsInPage * cardW + (itemsInPage - 1) * cardGap;
            // totalW is the width of this page's cards, 592 for four cards of 148 with no gap. The
            // row is centred on screen, shifted right by the fixed 55 in the formula.
            int startLeft = (screenW - totalW + 55) / 2;
            int previewTop = oy + headerH;
            // The action buttons sit 93 pixels below previewTop, so they overlap the lower part of
            // the 128-high preview area.
            int actionsTop = previewTop + innerH - 35;

            for (int n = 0; n < itemsInPage; n++)
            {
                // i is declared inside the loop body, so each button lambda captures its own layer
                // index rather than the shared loop counter n.
                int i = layersPage * perPage + n;
                int cardLeft = startLeft + n * (cardW + cardGap);

                Color cardCol = (i == activeLayer) ? new Color(50, 120, 50, 220) : new Color(30, 30, 30, 220);
                pSprite cardBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(cardLeft, previewTop), 0.82f, true, cardCol);
                cardBg.VectorScale = new Vector2(cardW, cardH);
                cardBg.UseVectorScale = true;
                layersSpriteManager.Add(cardBg);

                pSprite innerClip = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(cardLeft + 6, previewTop + 4), 0.83f, true, new Color(70, 70, 70, 255));
                innerClip.VectorScale = new Vector2(innerW, innerH);
                innerClip.UseVectorScale = true;
                layersSpriteManager.Add(innerClip);

                // The preview texture covers the gridN by gridN canvas. ComputeFitScale returns
                // the scale that fits it into innerW by innerH and outputs the offsets used to
                // place it inside the grey inner box.
                pTexture exportTex = BuildLayerPreviewTexture(i);
                int localX;
                int localY;
                float fitScale = ComputeFitScale(gridN, gridN, innerW, innerH, out localX, out localY);
                pSprite previewSprite = new pSprite(exportTex, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(cardLeft + 6 + localX, previewTop + 4 + localY), 0.84f, true, Color.White);
                previewSprite.CurrentScale = fitScale;
                layersSpriteManager.Add(previewSprite);

                string labelText = layerNames[i];
                if (i == activeLayer) labelText += " *";
                float cardCenterX = cardLeft + cardW / 2f;
                // This text uses the top-centre-snapped field, so its X is relative to the screen
                // centre. That is why half the screen width is subtracted from the card centre.
                pText name = new pText(labelText, 13, new Vector2(cardCenterX - screenW / 2f - 28f, previewTop - 16), 0.84f, true, Color.White);
                name.Field = FieldTypes.StandardNoScaleSnapTopCentre;
                name.OriginType = OriginTypes.TopCentre;
                layersSpriteManager.Add(name);

                pButton hideShowBtn = new pButton(layerVisible[i] ? "Hide" : "Show", new Vector2(cardLeft - 12, actionsTop), new Vector2(55, 18), 0.84f, new Color(140, 120, 60, 200), (s, e) =>
                {
                    ToggleLayerVisibility(i);
                    BuildLayersOverlayContent(oy, oh);
                });
                layersSpriteManager.Add(hideShowBtn.SpriteCollection);

                pButton useBtn = new pButton((i == activeLayer) ? "Using" : "Use", new Vector2(cardLeft + 49, actionsTop), new Vector2(55, 18), 0.84f, (i == activeLayer) ? new Color(60, 160, 60, 200) : new Color(80, 120, 200, 200), (s, e) =>
                {
                    // Choosing a hidden layer first makes it visible. The canvas textures are then
                    // refreshed and the overlay rebuilt, so the highlight and the "Using" label
                    // move to the new layer.
                    if (!layerVisible[i]) layerVisible[i] = true;
                    SetActiveLayer(i);
                    RefreshCanvasTextureLayers();
                    BuildLayersOverlayContent(oy, oh);
                });
                layersSpriteManager.Add(useBtn.SpriteCollection);

                pText visTxt = new pText(layerVisible[i] ? "Visible" : "Hidden", 11, new Vector2(cardCenterX - screenW / 2f - 26f, actionsTop + 22), 0.84f, true, Color.White);
                visTxt.Field = FieldTypes.StandardNoScaleSnapTopCentre;
                visTxt.OriginType = OriginTypes.TopCentre;
                layersSpriteManager.Add(visTxt);
            }
        }
        /// <summary>
        /// Closes the layers overlay and restores the painter's controls. It makes the back button
        /// clickable again, clears the overlay sprites and flags, re-enables the labels and
        /// buttons, and resets their tooltips to the texts set here.
        /// </summary>
        private void CloseLayersOverlay()
        {
            // While chat is visible, nothing is closed and the overlay stays open.
            if (ChatEngine.IsVisible)
                return;

            if (backButton != null)
            {
                foreach (pSprite sprite in backButton.SpriteCollection)
                    sprite.IsClickable = true;
            }

            layersSpriteManager.Clear(true);
            layersDimBg = null;
            layersOverlayOpen = false;
            overlayOpen = false;
            backgroundDimLabel.IsClickable = true;
            brushSizeLabel.IsClickable = true;
            backgroundDimSlider.Tooltip = "Change the dim applied to the background.";
            brushSizeSlider.Tooltip = "Change the size of your brush for drawing.\nShortcut: [ and ]";
            customBtn.ToolTip = "Choose any color to draw with!";
            editCustomBtn.ToolTip = "Create a custom palette with any colors of your choosing!";
            importImageBtn.ToolTip = "Import Mr. Ladybug Painter project files";
            resetBtn.ToolTip = "Clears the canvas entirely for starting from scratch.\nCannot be undone";
            saveImageBtn.ToolTip = "Export your canvas as an image";
            exportPixelIconBtn.ToolTip = "Export canvas as a Mr. Ladybug Painter project file";
            exportPixelIconLegacyBtn.ToolTip = "Export canvas as a legacy Mr. Ladybug Painter project file";
            showcaseBtn.ToolTip = "See cool artwork made by other users!";
            layersBtn.ToolTip = "Manage layers, visibility, and active layer.";
            openFolderBtn.ToolTip = "View all your exported drawings!";
            gridSpaces.Tooltip = "Toggle the grid spaces on the canvas";
            invertMovement.Tooltip = "Invert the direction that the canvas moves with the arrow key";

            exportPixelIconBtn.Enabled = true;
            exportPixelIconLegacyBtn.Enabled = true;
            saveImageBtn.Enabled = true;
            resetBtn.Enabled = true;
            importImageBtn.Enabled = true;
            gridSpaces.Enabled = true;
            showcaseBtn.Enabled = true;
            layersBtn.Enabled = true;
            openFolderBtn.Enabled = true;
        }
        /// <summary>
        /// Moves the canvas view by a screen-pixel offset, then reapplies the view transform so the
        /// change shows at once.
        /// </summary>
        private void PanByPixels(float dx, float dy)
        {
            _pan.X += dx;
            _pan.Y += dy;
            ApplyViewTransform();
        }
        /// <summary>
        /// Lays out the 28 colors of the active palette as a 7 by 4 grid of clickable swatches
        /// below the canvas top. With rebuildExtras, it also builds, one time only, the custom
        /// color buttons and the main and alternate current-brush swatches beneath the grid.
        /// </summary>
        private void RebuildPaletteGrid(bool rebuildExtras)
        {
            int left = leftPanelX + 3;
            int top = CanvasTop + 164;

            Color[] colors;
            // names stays null for the Recent palette, so those tooltips fall back to
            // NameForColor.
            string[] names = null;

            switch (_activePalette)
            {
                case ColorPaletteType.Custom: colors = _customPalette28; names = _customNames28; break;
                case ColorPaletteType.Recent: colors = _recentPalette28; break;
                case ColorPaletteType.Reds: colors = Reds28; names = RedsNames28; break;
                case ColorPaletteType.Blues: colors = Blues28; names = BluesNames28; break;
                case ColorPaletteType.Greens: colors = Greens28; names = GreensNames28; break;
                case ColorPaletteType.Yellows: colors = Yellows28; names = YellowsNames28; break;
                case ColorPaletteType.Oranges: colors = Oranges28; names = OrangesNames28; break;
                case ColorPaletteType.Purples: colors = Purples28; names = PurplesNames28; break;
                case ColorPaletteType.Browns: colors = Browns28; names = BrownsNames28; break;
                case ColorPaletteType.Teals: colors = Teals28; names = TealsNames28; break;
                default: colors = DefaultPalette28; names = DefaultNames28; break;
            }

            // Old swatches are bypassed and made unclickable before removal, and removal errors
            // are ignored. Because the list is cleared afterwards, the loop below always creates
            // all 28 swatches fresh.
            foreach (pSprite old in _paletteSwatches)
            {
                if (old == null)
                    continue;

                old.Bypass = true;
                old.IsClickable = false;
                try { uiSpriteManager.Remove(old); } catch { }
            }
            _paletteSwatches.Clear();

            // The grid reads colors[0] to colors[27], so every palette array must hold at least 28
            // entries.
            int cols = 7;
            int rows = 4;
            int size = _paletteCellSize;
            int total = rows * cols;

            while (_paletteSwatches.Count < total)
            {
                pSprite swatch = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.7f, true, Color.White);
                swatch.DrawWidth = size;
                swatch.DrawHeight = size;
                swatch.IsClickable = true;
                swatch.HoverEffect = new Transformation(TransformationType.Fade, 0.85f, 1f, GameBase.Time, GameBase.Time + 120);
                // Clicks are ignored while any overlay is open or the chat is visible.
                swatch.OnClick += (sender, e) =>
                {
                    if (!overlayOpen && !ChatEngine.IsVisible)
                        Swatch_OnClick(sender, e);
                };
                uiSpriteManager.Add(swatch);
                _paletteSwatches.Add(swatch);
            }

            for (int i = 0; i < total; i++)
            {
                // Swatches fill row by row. For example, i = 10 gives row 1 and column 3, so the
                // swatch sits at left + 3 * size, top + size.
                int row = i / cols;
                int col = i % cols;

                int x = left + col * size;
                int y = top + row * size;

                Color c = colors[i];

                pSprite swatch = _paletteSwatches[i];
                swatch.CurrentPosition = new Vector2(x, y);
                swatch.DrawWidth = size;
                swatch.DrawHeight = size;

                // A fully transparent color shows as a hollow white outline. Any other color shows
                // as a filled square tinted with that color, the same rule ApplySwatchTexture
                // uses.
                if (c.A == 0)
                {
                    swatch.Texture = PixelIconTextureFactory.CreateTextureFromPixels(PixelIcons.HollowRect(24, 24, 2, PixelIcons.W), 24, 24);
                    swatch.StartColour = Color.White;
                    swatch.CurrentColour = Color.White;
                }
                else
                {
                    swatch.Texture = PixelIconTextureFactory.CreateTextureFromPixels(PixelIcons.FilledRect(24, 24, PixelIcons.W), 24, 24);
                    swatch.StartColour = c;
                    swatch.CurrentColour = c;
                }

                swatch.ToolTip = (names != null && i < names.Length) ? names[i] : NameForColor(c, "");
                // The color is stored in Tag so Swatch_OnClick can read it back without any index
                // lookup.
                swatch.Tag = c;
                swatch.Bypass = false;
            }

            // _paletteExtrasBuilt makes sure these buttons are created once, even when later
            // rebuilds pass true again.
            if (rebuildExtras && !_paletteExtrasBuilt)
            {
                int rowsHeight = rows * size;
                int extraTop = top + rowsHeight;

                customBtn = new pButton("Custom Color", new Vector2(left - 2, extraTop + 2), new Vector2(70, 15), 0.7f, new Color(210, 35, 50, 178), (sender, e) =>
                {
                    PickCustomColor();
                });
                customBtn.ToolTip = "Choose any color to draw with!";
                uiSpriteManager.Add(customBtn.SpriteCollection);

                editCustomBtn = new pButton("Edit Custom Palette", new Vector2(left + 76, extraTop + 2), new Vector2(100, 15), 0.7f, new Color(80, 120, 200, 200), (sender, e) =>
                {
                    // The editor runs through the scheduler. Before it opens, any empty custom
                    // color name is filled as "Color1" to "Color28", by 1-based position.
                    GameBase.Scheduler.Add(new Action(() =>
                    {
                        if (_customNames28 == null) _customNames28 = new string[28];
                        for (int i = 0; i < 28; i++)
                            if (string.IsNullOrEmpty(_customNames28[i]))
                                _customNames28[i] = "Color" + (i + 1);

                        // MenuActive stays set while the editor dialog is open and is cleared in
                        // the finally block, even if the editor throws.
                        GameBase.MenuActive = true;
                        try
                        {
                            Color[] edited;
                            string[] editedNames;
                            // On acceptance, the 28 colors are copied into the existing array and
                            // the palette is saved to config. The palette then switches to Custom
                            // and the grid is rebuilt without extras, so the buttons are not
                            // recreated.
                            if (PaletteEditorForm.EditPalette(null, _customPalette28, _customNames28, out edited, out editedNames))
                            {
                                for (int i = 0; i < 28; i++) _customPalette28[i] = edited[i];
                                _customNames28 = editedNames;
                                ConfigManager.SetPainterCustomPalette(_customPalette28, _customNames28);
                                _activePalette = ColorPaletteType.Custom;
                                _paletteDropdown.SetSelected(ColorPaletteType.Custom, true);
                                RebuildPaletteGrid(false);
                            }
                        }
                        finally
                        {
                            GameBase.MenuActive = false;
                        }
                    }), true);
                });
                editCustomBtn.ToolTip = "Create a custom palette with any colors of your choosing!";
                uiSpriteManager.Add(editCustomBtn.SpriteCollection);

                extraTop += 24;

                pText currentBrushText = new pText("Current Brush", 16f, new Vector2(left - 3, extraTop), 0.7f, true, Color.White);
                uiSpriteManager.Add(currentBrushText);
                extraTop += 22;

                // The current-brush swatches are created only if they do not already exist, then
                // textured below from the current main and alternate colors.
                if (currentSwatchMain == null)
                {
                    currentSwatchMain = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(left, extraTop), 0.7f, true, Color.White);
                    currentSwatchMain.ToolTip = "Left click brush color";
                    currentSwatchMain.IsClickable = true;
                    currentSwatchMain.DrawWidth = 24;
                    currentSwatchMain.DrawHeight = 24;
                    uiSpriteManager.Add(currentSwatchMain);
                }

                if (currentSwatchAlt == null)
                {
                    currentSwatchAlt = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(left + 24, extraTop), 0.7f, true, Color.White);
                    currentSwatchAlt.ToolTip = "Right click brush color";
                    currentSwatchAlt.IsClickable = true;
                    currentSwatchAlt.DrawWidth = 24;
                    currentSwatchAlt.DrawHeight = 24;
                    uiSpriteManager.Add(currentSwatchAlt);
                }

                ApplySwatchTexture(currentSwatchMain, currentColorMain);
                ApplySwatchTexture(currentSwatchAlt, currentColorAlt);

                _paletteExtrasBuilt = true;
            }
        }
        /// <summary>
        /// Ignores senders that are not sprites or whose Tag is not a Color, and otherwise selects
        /// the stored color.
        /// </summary>
        private void Swatch_OnClick(object sender, EventArgs e)
        {
            pSprite s = sender as pSprite;
            if (s == null)
                return;

            if (s.Tag is Color)
                SelectPaletteColor((Color)s.Tag);
        }
        /// <summary>
        /// Keeps the recent palette ordered from most to least recent, with no duplicates. A color
        /// already present moves to the front, with the entries before it each shifting back one
        /// place. For example, adding C to [A, B, C, ...] gives [C, A, B, ...]. A new color pushes
        /// every entry back one place and drops the last one. A color already at index 0 leaves the
        /// palette unchanged.
        /// </summary>
        private void AddRecentColor(Color c)
        {
            InitRecentPaletteIfNeeded();

            int existing = -1;
            for (int i = 0; i < _recentPalette28.Length; i++)
            {
                if (_recentPalette28[i] != c)
                    continue;

                existing = i;
                break;
            }

            if (existing != 0)
            {
                if (existing > 0)
                {
                    for (int i = existing; i > 0; i--)
                        _recentPalette28[i] = _recentPalette28[i - 1];
                    _recentPalette28[0] = c;
                }
                else
                {
                    for (int i = _recentPalette28.Length - 1; i > 0; i--)
                        _recentPalette28[i] = _recentPalette28[i - 1];
                    _recentPalette28[0] = c;
                }
            }

            // The grid is redrawn only when the Recent palette is the one shown.
            if (_activePalette == ColorPaletteType.Recent)
                RebuildPaletteGrid(false);
        }
        /// <summary>
        /// Writes the color into a circular slot of the custom palette. After slot 27 the index
        /// wraps back to 0, so the oldest insert is overwritten. The grid is rebuilt and the
        /// palette saved to config only while Custom is the active palette.
        /// </summary>
        private void AddCustomColorToPalette(Color c)
        {
            _customPalette28[_customInsertIndex] = c;
            _customInsertIndex = (_customInsertIndex + 1) % _customPalette28.Length;

            if (_activePalette == ColorPaletteType.Custom)
            {
                RebuildPaletteGrid(false);
                ConfigManager.SetPainterCustomPalette(_customPalette28, _customNames28);
            }
        }
        /// <summary>
        /// Shows or hides the grid overlay, either with a 120 ms fade or at once.
        /// </summary>
        private void ApplyGridVisibility(bool show, bool animated)
        {
            if (gridSprite == null)
                return;

            Color full = new Color(255, 255, 255, 255);

            if (animated)
            {
                gridSprite.StartColour = full;

                if (show)
                {
                    // A hidden grid is first set to transparent white, so the fade-in starts from
                    // zero alpha.
                    if (gridSprite.CurrentColour.A == 0)
                        gridSprite.CurrentColour = new Color(255, 255, 255, 0);

                    gridSprite.FadeIn(120);
                }
                else
                {
                    if (gridSprite.CurrentColour.A != 0)
                        gridSprite.FadeOut(120);
                }
            }
            else
            {
                // Removing pending fade transformations keeps a running fade from overriding the
                // alpha set on the next line.
                gridSprite.Transformations.RemoveAll(t => (t.Type & TransformationType.Fade) != 0);

                gridSprite.CurrentAlpha = show ? 1 : 0;
            }
        }
        /// <summary>
        /// Picking a color while the Selection or Eyedropper tool is active switches to the Brush
        /// tool. If the right mouse button is held during the pick, the color goes to the alternate
        /// slot, otherwise to the main slot.
        /// </summary>
        private void SelectPaletteColor(Color c)
        {
            if (currentTool == ToolMode.Selection || currentTool == ToolMode.Eyedropper)
                SetTool(ToolMode.Brush);

            bool rightClickMode = MouseManager.MouseRight == ButtonState.Pressed;
            if (rightClickMode)
                currentColorAlt = c;
            else
                currentColorMain = c;

            pSprite currentSwatch = rightClickMode ? currentSwatchAlt : currentSwatchMain;
            ApplySwatchTexture(currentSwatch, c);
        }
        /// <summary>
        /// Does nothing for a null swatch. Otherwise it applies the same hollow-or-filled rule as
        /// the palette grid and fixes the size at 24 by 24.
        /// </summary>
        private void ApplySwatchTexture(pSprite currentSwatch, Color c)
        {
            if (currentSwatch == null)
                return;

            if (c.A == 0)
            {
                currentSwatch.Texture = PixelIconTextureFactory.CreateTextureFromPixels(PixelIcons.HollowRect(24, 24, 2, PixelIcons.W), 24, 24);
                currentSwatch.StartColour = Color.White;
                currentSwatch.CurrentColour = Color.White;
            }
            else
            {
                currentSwatch.Texture = PixelIconTextureFactory.CreateTextureFromPixels(PixelIcons.FilledRect(24, 24, PixelIcons.W), 24, 24);
                currentSwatch.StartColour = c;
                currentSwatch.CurrentColour = c;
            }

            currentSwatch.DrawWidth = 24;
            currentSwatch.DrawHeight = 24;
        }
        /// <summary>
        /// Cell sizes come from integer division. For example, a rect 512 wide with n = 64 gives
        /// baseW = 8.
        /// </summary>
        private void BuildPartitions(Rectangle rect, int n)
        {
            baseW = rect.Width / n;
            baseH = rect.Height / n;
        }
        private int FindXIndex(float value)
        {
            // The cast truncates toward zero. With baseW = 8, the value 20 gives index 2.
            return (int)(value / baseW);
        }
        private int FindYIndex(float value)
        {
            return (int)(value / baseH);
        }
        /// <summary>
        /// Opens the Windows Forms color dialog, starting from the alternate color if the right
        /// mouse button is held and from the main color otherwise. A confirmed pick is selected and
        /// added to the recent colors. Any exception is shown as a notification.
        /// </summary>
        private void PickCustomColor()
        {
            try
            {
                using (System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog())
                {
                    Color b = MouseManager.MouseRight == ButtonState.Pressed ? currentColorAlt : currentColorMain;
                    GameBase.MenuActive = true;
                    dlg.FullOpen = true;
                    dlg.Color = System.Drawing.Color.FromArgb(b.A, b.R, b.G, b.B);

                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // XNA's Color constructor takes R, G, B, A, while System.Drawing's
                        // FromArgb above takes A, R, G, B. The component order differs between the
                        // two conversions.
                        Color picked = new Color(dlg.Color.R, dlg.Color.G, dlg.Color.B, dlg.Color.A);
                        SelectPaletteColor(picked);
                        AddRecentColor(picked);
                    }
                    GameBase.MenuActive = false;
                }
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Color picker failed: " + ex.Message);
            }
        }
        /// <summary>
        /// Sets every pixel of every layer to transparent white and refreshes the canvas. It also
        /// empties the undo, redo and in-progress stroke data and resets the opaque count and
        /// edited flag.
        /// </summary>
        private void ResetCanvas()
        {
            Color clear = new Color(255, 255, 255, 0);

            for (int l = 0; l < LayerCount; l++)
            {
                for (int i = 0; i < layerColors[l].Length; i++)
                    layerColors[l][i] = clear;
            }

            RefreshCanvasTextureLayers();

            _undo.Clear();
            _redo.Clear();
            _stroke.Clear();
            _strokeMap.Clear();

            _opaqueCount = 0;
            _everEdited = false;
        }
        /// <summary>
        /// Stamps a round brush centred on (cx, cy) and returns true if any pixel changed. For
        /// example, brushSize 4 gives baseHalf 1.5, r = 2 and a limit of 2.25 + 0.25 = 2.5. That
        /// keeps the 3 by 3 block (dist2 of at most 2) and drops offsets such as (2, 0) with dist2
        /// 4. With brushSize 1, if BrushSizeMin is no larger, baseHalf is 0 and only the centre
        /// pixel is written.
        /// </summary>
        private bool WriteBrush(int cx, int cy)
        {
            bool changed = false;

            float baseHalf = (Math.Max(BrushSizeMin, brushSize) - 1) * 0.5f;
            int r = (int)Math.Ceiling(baseHalf);
            float inscribed = baseHalf * baseHalf;

            for (int oy = -r; oy <= r; oy++)
            {
                for (int ox = -r; ox <= r; ox++)
                {
                    float dist2 = ox * ox + oy * oy;
                    // The extra 0.25 keeps offsets that lie just outside the exact radius.
                    if (dist2 > inscribed + 0.25f)
                        continue;

                    changed |= WritePixel(cx + ox, cy + oy);
                }
            }

            return changed;
        }
        /// <summary>
        /// OR-ing the four values gives a negative result if any one is negative. That rejects any
        /// coordinate outside 0 to gridN - 1 on either axis with a single comparison.
        /// </summary>
        private bool WritePixel(int cx, int cy)
        {
            if ((cx | cy | (gridN - 1 - cx) | (gridN - 1 - cy)) < 0)
                return false;

            int idx = cx + cy * gridN;
            Color old = ActiveLayerPixels[idx];
            Color target = _strokeColor;

            // Pixels that already hold the stroke color are neither recorded nor marked dirty.
            if (old == target)
                return false;


            int changeIndex;
            // The first time a stroke touches a pixel, its pre-stroke color is saved in OldColor.
            // Later touches in the same stroke only update NewColor, so the recorded change always
            // spans from before the stroke to its final color.
            if (!_strokeMap.TryGetValue(idx, out changeIndex))
            {
                changeIndex = _stroke.Count;
                _strokeMap[idx] = changeIndex;

                PixelChange change;
                change.Layer = activeLayer;
                change.Index = idx;
                change.OldColor = old;
                change.NewColor = target;
                _stroke.Add(change);
            }
            else
            {
                // PixelChange is a struct read by value, so the modified copy has to be stored
                // back into the list.
                PixelChange existing = _stroke[changeIndex];
                existing.NewColor = target;
                _stroke[changeIndex] = existing;
            }

            ActiveLayerPixels[idx] = target;
            MarkDirtyCell(cx, cy);
            return true;
        }
        /// <summary>
        /// Starts a new dirty region with inverted sentinel bounds and the dirty flag off. This
        /// must run before each batch of MarkDirtyCell calls, or the old bounds carry over.
        /// </summary>
        private void BeginCanvasDirty()
        {
            _canvasDirty = false;
            _dirtyMinX = _dirtyMinY = int.MaxValue;
            _dirtyMaxX = _dirtyMaxY = int.MinValue;
        }
        /// <summary>
        /// The first marked cell sets all four bounds. Each later cell only widens the inclusive
        /// bounding box, so marking (3, 5) and then (1, 9) gives x from 1 to 3 and y from 5 to 9.
        /// </summary>
        private void MarkDirtyCell(int x, int y)
        {
            if (!_canvasDirty)
            {
                _canvasDirty = true;
                _dirtyMinX = _dirtyMaxX = x;
                _dirtyMinY = _dirtyMaxY = y;
                return;
            }

            if (x < _dirtyMinX) _dirtyMinX = x;
            if (y < _dirtyMinY) _dirtyMinY = y;
            if (x > _dirtyMaxX) _dirtyMaxX = x;
            if (y > _dirtyMaxY) _dirtyMaxY = y;
        }
    }
}
