/*
 * Manages the painter's layer state, the background dim, and two bottom-of-screen overlays that
 * cannot be open together: a paged gallery of built-in artworks and a layers panel. InitLayers
 * allocates the layer arrays, and all of them index pixels the same way, row by row over a gridN
 * by gridN grid. Successful visibility and active-layer changes finish with a canvas texture
 * refresh. Opening either overlay first checks the other overlay's flag and the chat, then
 * disables the back button and toolbar and blanks their tooltips. The gallery data is built lazily
 * on first open, and each page rebuild swaps out the previous page's sprites.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Helpers;
using osu.Input;
using osu.Online;
using osu.Online.Social;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    internal partial class GaldaRexPainter : DrawableGameComponent
    {
        /// <summary>
        /// Allocates one pixel array per layer, each gridN * gridN long, plus the composite buffer.
        /// It must run again whenever gridN changes, because every per-pixel loop here assumes that
        /// length.
        /// </summary>
        private void InitLayers()
        {
            layerColors   = new Color[LayerCount][];
            layerVisible  = new bool[LayerCount];
            layerNames    = new string[LayerCount];
            compositedColors = new Color[gridN * gridN];

            // Every layer starts visible with a 1-based display name, so the first layer is "Layer
            // 1". New Color arrays are all zero, which is fully transparent.
            for (int i = 0; i < LayerCount; i++)
            {
                layerColors[i]  = new Color[gridN * gridN];
                layerVisible[i] = true;
                layerNames[i]   = "Layer " + (i + 1);
            }

            activeLayer = 0;
        }

        /// <summary>
        /// Flattens the layers into compositedColors by index order. A higher-index layer sits on
        /// top, so the last visible layer with nonzero alpha at a pixel wins. For example, if layer
        /// 0 is opaque red, layer 1 is hidden and layer 2 is opaque blue, the pixel becomes blue.
        /// </summary>
        private void RebuildComposite()
        {
            for (int px = 0; px < compositedColors.Length; px++)
            {
                // If no visible layer has any alpha at this pixel, it stays transparent.
                Color composite = Colors.Transparent;

                for (int i = 0; i < LayerCount; i++)
                {
                    if (!layerVisible[i])
                        continue;

                    Color lc = layerColors[i][px];

                    // Any nonzero alpha replaces the colour below it outright, with no blending. A
                    // half-transparent top pixel therefore hides the layers under it completely.
                    if (lc.A > 0)
                        composite = lc;
                }

                compositedColors[px] = composite;
            }
        }

        /// <summary>
        /// Called after every visibility or active-layer change so the on-screen canvas matches the
        /// layer flags.
        /// </summary>
        private void RefreshCanvasTextureLayers()
        {
            RefreshCanvasTexture(CompositeVisibleLayers(null));
        }

        /// <summary>
        /// Creates the full-window black dim sprite on first use, or again after the old one has
        /// been marked Disposable. Otherwise it only resizes the existing sprite to the current
        /// scaled window, so a window resize is picked up on the next dim change.
        /// </summary>
        private void EnsureBgDimOverlay()
        {
            if (_bgDimOverlay == null || _bgDimOverlay.Disposable)
            {
                // The sprite starts transparent black, and SetBackgroundDim sets its actual
                // opacity.
                _bgDimOverlay = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(0f, 0f), 0.68f, true, Color.TransparentBlack);

                _bgDimOverlay.UseVectorScale = true;
                _bgDimOverlay.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
                _bgDimOverlay.CurrentScale = BASE_UI_SCALE;

                bgSpriteManager.Add(_bgDimOverlay);
                return;
            }

            _bgDimOverlay.VectorScale = new Vector2(GameBase.WindowWidthScaled, GameBase.WindowHeightScaled);
        }

        /// <summary>
        /// The percentage is clamped before it is used or saved, so out-of-range input from a
        /// slider or the config cannot produce an invalid alpha. For example, a value of 68 gives
        /// an alpha of 0.68 and a colour alpha byte of 173, because 0.68 * 255 = 173.4 is
        /// truncated.
        /// </summary>
        private void SetBackgroundDim(int percent)
        {
            _bgDimPercent = OsuMathHelper.Clamp(percent, BackgroundDimMin, BackgroundDimMax);

            if (backgroundDimValue != null)
                backgroundDimValue.Text = _bgDimPercent + "%";

            float alpha = _bgDimPercent / 100f;
            // This runs before the null check so that a missing or disposed overlay is recreated
            // first and the new dim applies to it immediately.
            EnsureBgDimOverlay();

            if (_bgDimOverlay != null)
            {
                _bgDimOverlay.StartColour = new Color(0, 0, 0, (byte)(alpha * 255));
                _bgDimOverlay.CurrentAlpha = alpha;
            }

            // Saves the clamped value to the config, not the raw argument.
            ConfigManager.sPainterBackgroundDim = _bgDimPercent;
        }

        /// <summary>
        /// Returns the uniform scale that fits a texture inside a box without distortion, taking
        /// the smaller of the two axis ratios. The offsets centre the scaled image. For example,
        /// 64x32 into 128x128 gives scaleX 2 and scaleY 4, so the scale is 2, the drawn size is
        /// 128x64, offX is 0 and offY is 32. Texture sizes must be positive, or the float division
        /// yields infinity.
        /// </summary>
        private static float ComputeFitScale(int texW, int texH, int boxW, int boxH, out int offX, out int offY)
        {
            float scaleX = (float)boxW / (float)texW;
            float scaleY = (float)boxH / (float)texH;
            float scale = Math.Min(scaleX, scaleY);

            int drawW = (int)Math.Round(texW * scale);
            int drawH = (int)Math.Round(texH * scale);
            // Integer division rounds any odd leftover down, so the image can sit one pixel toward
            // the top-left.
            offX = (boxW - drawW) / 2;
            offY = (boxH - drawH) / 2;

            return scale;
        }

        private void ToggleShowcase(bool open)
        {
            if (open)
                OpenShowcaseOverlay();
            else
                CloseShowcaseOverlay();
        }

        private void OpenShowcaseOverlay()
        {
            // Does nothing if the gallery is already open, if the layers panel is open, or if chat
            // is visible. This keeps the two overlays from stacking.
            if (showcaseOpen || layersOverlayOpen || ChatEngine.IsVisible)
                return;

            // The entry list is built only once and then kept for later opens.
            if (_showcase.Count == 0)
                BuildShowcaseDataIfNeeded();

            // Makes the back button unclickable so a click inside the overlay cannot leave the
            // screen.
            if (backButton != null)
            {
                foreach (pSprite spr in backButton.SpriteCollection)
                    spr.IsClickable = false;
            }

            showcaseSpriteManager.pointScalingHack = true;
            showcaseOpen = true;
            overlayOpen = true;

            backgroundDimLabel.IsClickable = false;
            brushSizeLabel.IsClickable = false;
            // Tooltips are cleared rather than hidden, so hovering toolbar controls under the
            // overlay shows nothing. CloseShowcaseOverlay writes the texts back.
            backgroundDimSlider.Tooltip = "";
            brushSizeSlider.Tooltip = "";
            customBtn.ToolTip = "";
            editCustomBtn.ToolTip = "";
            importImageBtn.ToolTip = "";
            resetBtn.ToolTip = "";
            saveImageBtn.ToolTip = "";
            exportPixelIconBtn.ToolTip = "";
            exportPixelIconLegacyBtn.ToolTip = "";
            showcaseBtn.ToolTip = "";
            openFolderBtn.ToolTip = "";
            gridSpaces.Tooltip = "";
            invertMovement.Tooltip = "";
            layersBtn.ToolTip = "";

            // The showcase and grid toggles stay enabled here, unlike in OpenLayersOverlay.
            exportPixelIconBtn.Enabled = false;
            exportPixelIconLegacyBtn.Enabled = false;
            saveImageBtn.Enabled = false;
            resetBtn.Enabled = false;
            importImageBtn.Enabled = false;
            openFolderBtn.Enabled = false;
            layersBtn.Enabled = false;

            int screenW = GameBase.WindowWidthScaled;
            int screenH = GameBase.WindowHeightScaled;
            // The overlay covers the bottom 40% of the scaled screen. For example, a height of 480
            // gives overlayH 192 and overlayY 288. ChangeShowcasePage recomputes the same
            // geometry.
            int overlayH = (int)(screenH * 0.4f);
            int overlayY = screenH - overlayH;

            showcaseDimBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(0f, overlayY), 0.8f, true, Colors.ExtraDarkGray);
            showcaseDimBg.VectorScale = new Vector2(screenW * 2, overlayH * 2);
            showcaseDimBg.UseVectorScale = true;
            // The "bg" tag marks the frame sprites (background, title and close button).
            // BuildShowcasePage does not remove these from the sprite manager, so they stay on
            // screen across page changes.
            showcaseDimBg.Tag = "bg";
            showcaseSpriteManager.Add(showcaseDimBg);
            _showcaseSprites.Add(showcaseDimBg);

            pText title = new pText("Drawing Showcase", 20f, new Vector2(5, overlayY + 8), 0.81f, true, Color.White);
            title.Tag = "bg";
            showcaseSpriteManager.Add(title);
            _showcaseSprites.Add(title);

            pButton closeBtn = new pButton("Close", new Vector2(screenW - 74, overlayY + 6), new Vector2(70, 20), 0.81f,
                new Color(180, 60, 60, 200), delegate { ToggleShowcase(false); });
            showcaseSpriteManager.Add(closeBtn.SpriteCollection);

            foreach (pSprite spr in closeBtn.SpriteCollection)
            {
                spr.Tag = "bg";
                _showcaseSprites.Add(spr);
            }

            BuildShowcasePage(overlayY, overlayH);
        }

        /// <summary>
        /// Rebuilds one gallery page. Pages are numbered from showcaseIndex / 4. Data pages hold up
        /// to four entries each, and one extra page at the end shows submission info. For example,
        /// 13 entries give 4 data pages and 5 pages in all, and page 4 is the submission page.
        /// </summary>
        private void BuildShowcasePage(int oy, int oh)
        {
            // Walks backwards and removes every non-frame sprite from the manager. The try/catch
            // lets a sprite already gone from the manager be skipped without stopping the loop.
            for (int i = _showcaseSprites.Count - 1; i >= 0; i--)
            {
                pSprite spr = _showcaseSprites[i];
                if (spr != null && !object.Equals(spr.Tag, "bg"))
                {
                    try { showcaseSpriteManager.Remove(spr); } catch { }
                }
            }

            // After this the list tracks only the page content added below. The frame sprites stay
            // in the manager until CloseShowcaseOverlay clears it.
            _showcaseSprites.Clear();
            showcaseDimBg = null;

            int screenW = GameBase.WindowWidthScaled;

            int pad = 36;
            int pageSize = 4;

            int dataPages = (_showcase.Count + pageSize - 1) / pageSize;
            // Because of the extra submission page, pageCount is at least 1. The arrows work as
            // soon as there is at least one entry.
            int pageCount = dataPages + 1;

            bool hasMultiplePages = pageCount > 1;

            pText left = new pText("<", 20f, new Vector2(18, oy + pad + 58), 0.83f, true, Color.White);
            left.OriginType = OriginTypes.TopCentre;
            left.IsClickable = hasMultiplePages;
            left.HoverEffect = new Transformation(TransformationType.Fade, 0.8f, 1f, 0, 120);
            left.OnClick += delegate
            {
                if (!hasMultiplePages)
                    return;

                // Steps back one page with wrap-around. Adding pageCount keeps the value
                // non-negative, so from page 0 with 5 pages this gives (0 - 1 + 5) % 5 = 4, the
                // submission page. showcaseIndex stays a multiple of pageSize.
                int curPage = (showcaseIndex / pageSize - 1 + pageCount) % pageCount;
                showcaseIndex = curPage * pageSize;
                // The handler rebuilds with the oy and oh captured at build time, so the layout
                // does not follow a window resize until the overlay is reopened.
                BuildShowcasePage(oy, oh);
            };
            showcaseSpriteManager.Add(left);
            _showcaseSprites.Add(left);

            pText right = new pText(">", 20f, new Vector2(screenW - 20, oy + pad + 58), 0.83f, true, Color.White);
            right.OriginType = OriginTypes.TopCentre;
            right.IsClickable = hasMultiplePages;
            right.HoverEffect = new Transformation(TransformationType.Fade, 0.8f, 1f, 0, 120);
            right.OnClick += delegate
            {
                if (!hasMultiplePages)
                    return;

                // Steps forward with wrap-around, so the last page goes back to page 0.
                int curPage = (showcaseIndex / pageSize + 1) % pageCount;
                showcaseIndex = curPage * pageSize;
                BuildShowcasePage(oy, oh);
            };
            showcaseSpriteManager.Add(right);
            _showcaseSprites.Add(right);

            int page = showcaseIndex / pageSize;

            // This also catches an empty entry list: with 0 entries dataPages is 0, so page 0 is
            // already the submission page.
            if (page >= dataPages)
            {
                BuildShowcaseSubmissionPage(oy, oh);
                return;
            }

            // The last data page may be partly filled. For example, with 13 entries and
            // showcaseIndex 12, count is min(4, 1) = 1.
            int count = Math.Min(pageSize, _showcase.Count - showcaseIndex);
            if (count <= 0)
                return;

            int itemWidth = 148;
            // With oh 192 and pad 36, each panel is 140 units tall.
            int itemHeight = oh - (pad + 16);

            int gap = 0;

            int totalW = count * itemWidth + (count - 1) * gap;

            // Centres the row of panels, shifted right by a fixed 55. For example, with screenW
            // 640 and four panels (totalW 592), startX is (640 - 592 + 55) / 2 = 51.
            int startX = (screenW - totalW + 55) / 2;

            for (int i = 0; i < count; i++)
            {
                ShowcaseEntry e = _showcase[showcaseIndex + i];

                int x = startX + i * (itemWidth + gap);
                int y = oy + pad;

                pSprite panel = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(x, y), 0.82f, true, new Color(0, 0, 0, 120));
                panel.VectorScale = new Vector2(itemWidth, itemHeight);
                panel.UseVectorScale = true;
                showcaseSpriteManager.Add(panel);
                _showcaseSprites.Add(panel);

                int padX = 10;
                // Thumbnails are fitted into a 128x128 box, because 148 - 2 * 10 = 128. For
                // example, a 32x32 entry is drawn at scale 4.
                int maxDrawW = itemWidth - padX * 2;
                int maxDrawH = 128;

                int thumbH = 128;

                int offX, offY;
                float scale = ComputeFitScale(e.W, e.H, maxDrawW, maxDrawH, out offX, out offY);

                pSprite thumb = new pSprite(e.PreviewTex, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                    new Vector2(x + 6, y + 4), 0.83f, true, Color.White);

                thumb.CurrentScale = scale;

                // The thumbnail is clickable, and so shows its tooltip, only when the entry has a
                // client string.
                thumb.IsClickable = !string.IsNullOrEmpty(e.Client);
                thumb.ToolTip = "Made in: " + e.Client;

                showcaseSpriteManager.Add(thumb);
                _showcaseSprites.Add(thumb);

                // Moves the caption baseline up 24 units, so the title and date sit over the lower
                // part of the panel, below the 128-unit thumbnail area.
                y -= 24;

                pText titleText = new pText(e.Title + " by " + e.Creator, 13f,
                    new Vector2(x + 46, y + 8 + thumbH - 18), 0.83f, true, Color.White);

                titleText.OriginType = OriginTypes.TopCentre;
                showcaseSpriteManager.Add(titleText);
                _showcaseSprites.Add(titleText);

                pText dateText = new pText(e.Date.ToString("MMM dd, yyyy"), 12.5f,
                    new Vector2(x + 46, y + 8 + thumbH - 4), 0.83f, true, new Color(220, 220, 220, 255));

                dateText.OriginType = OriginTypes.TopCentre;
                showcaseSpriteManager.Add(dateText);
                _showcaseSprites.Add(dateText);

                // Copies the loop index into a local so that each View delegate captures its own
                // slot instead of the shared loop variable.
                int ixCopy = i;

                pButton view = new pButton("View", new Vector2(x + 11, y + itemHeight + 10), new Vector2(70, 20), 0.83f,
                    new Color(60, 160, 60, 200), delegate
                    {
                        // The entry is looked up again at click time from showcaseIndex. This
                        // matches the page the button was built for, because every page change
                        // rebuilds the buttons.
                        ShowcaseEntry entry = _showcase[showcaseIndex + ixCopy];
                        LoadShowcaseEntry(entry);
                        // The entry is loaded before the overlay closes, so the new canvas and the
                        // load notification are in place once the toolbar is restored.
                        ToggleShowcase(false);
                    });

                showcaseSpriteManager.Add(view.SpriteCollection);

                foreach (pSprite spr in view.SpriteCollection)
                    _showcaseSprites.Add(spr);
            }
        }

        /// <summary>
        /// Fills the extra last page with centred text and a button that opens the submission
        /// thread in an external process. Its sprites are tracked in _showcaseSprites so the next
        /// page change removes them.
        /// </summary>
        private void BuildShowcaseSubmissionPage(int oy, int oh)
        {
            int screenW = GameBase.WindowWidthScaled;

            int contentY = oy + 32;

            pText h1 = new pText("Want your drawing featured?", 18f, new Vector2(screenW / 2, contentY + 5), 0.83f, true, Color.White);
            h1.OriginType = OriginTypes.TopCentre;
            showcaseSpriteManager.Add(h1);
            _showcaseSprites.Add(h1);

            pText p2 = new pText("Post your drawings in the forum thread below!", 14f,
                new Vector2(screenW / 2, contentY + 45), 0.83f, true, Color.White);
            p2.OriginType = OriginTypes.TopCentre;
            showcaseSpriteManager.Add(p2);
            _showcaseSprites.Add(p2);

            pText p3 = new pText("Drawings from this thread may be added to the Drawing Showcase in a future client update.", 14f,
                new Vector2(screenW / 2, contentY + 65), 0.83f, true, Color.White);
            p3.OriginType = OriginTypes.TopCentre;
            showcaseSpriteManager.Add(p3);
            _showcaseSprites.Add(p3);

            pText p4 = new pText("Please include your .MRLBPI code!", 14f,
                new Vector2(screenW / 2, contentY + 85), 0.83f, true, Color.Yellow);
            p4.OriginType = OriginTypes.TopCentre;
            showcaseSpriteManager.Add(p4);
            _showcaseSprites.Add(p4);

            pButton btn = new pButton("Open submission thread", new Vector2(screenW / 2 - 95, contentY + 122),
                new Vector2(190, 22), 0.83f, new Color(80, 120, 220, 220),
                delegate { GameBase.ProcessStart(PainterSubmissionThreadUrl); });
            btn.ToolTip = "Mr. Ladybug Painter - Post Your Creations!";

            showcaseSpriteManager.Add(btn.SpriteCollection);

            foreach (pSprite spr in btn.SpriteCollection)
                _showcaseSprites.Add(spr);
        }

        /// <summary>
        /// Moves the open gallery by direction pages with wrap-around. It makes sure the data
        /// exists and recomputes the overlay geometry the same way OpenShowcaseOverlay does. For
        /// example, with showcaseIndex 0, direction -1 and 5 pages, the page becomes 4 and
        /// showcaseIndex becomes 16, the submission page.
        /// </summary>
        private void ChangeShowcasePage(int direction)
        {
            if (!showcaseOpen)
                return;

            if (_showcase.Count == 0)
                BuildShowcaseDataIfNeeded();

            int pageSize = 4;

            int dataPages = (_showcase.Count + pageSize - 1) / pageSize;

            int pageCount = dataPages + 1;

            // With no entries there is only the submission page, so there is nothing to move to.
            if (pageCount <= 1)
                return;

            // Adding pageCount keeps the modulo non-negative for directions down to -pageCount.
            int page = ((showcaseIndex / pageSize) + direction + pageCount) % pageCount;

            showcaseIndex = page * pageSize;

            int screenH = GameBase.WindowHeightScaled;

            int overlayH = (int)(screenH * 0.4f);
            int overlayY = screenH - overlayH;

            BuildShowcasePage(overlayY, overlayH);
        }

        /// <summary>
        /// Applies a gallery entry to the canvas. The entry width alone picks the canvas size
        /// through TryMapSizeToEnum, and a width with no matching size only shows a message.
        /// </summary>
        private void LoadShowcaseEntry(ShowcaseEntry e)
        {
            if (e == null)
                return;

            PainterCanvasSize size;

            if (!TryMapSizeToEnum(e.W, out size))
            {
                NotificationManager.ShowMessage("Artwork size not supported here.");
                return;
            }

            // The UI is rebuilt, and the new size saved to the config, only when the current grid
            // differs. This happens before the pixels are applied, so they land on a grid of the
            // matching size.
            if (gridN != e.W)
            {
                ConfigManager.sPainterCanvasSize = size;
                BuildUI(size);
            }

            // Layered entries go through the V2 loader with layer 0 as the active layer. Flat
            // entries are loaded from their single pixel array.
            if (e.IsLayered)
                ApplyLoadedPixelsV2(e.W, e.H, 0, e.LayerFormats, e.LayerData);
            else
                ApplyLoadedPixels(e.Pixels, e.W, e.H);

            // Marks the canvas as edited, the same as user drawing.
            _everEdited = true;

            NotificationManager.ShowMessage("Loaded " + e.Title + " by " + e.Creator + ".");
        }

        /// <summary>
        /// Adds a flat entry from an embedded texture. If the texture fails to load, the entry is
        /// silently left out. PreviewTex stays null here, and BuildShowcaseDataIfNeeded fills it
        /// afterwards.
        /// </summary>
        private void LoadShowcaseEntry(string resourceName, string title, string creator, string clientUsed, DateTime date)
        {
            int w, h;
            uint[] px;

            if (LoadTextureAsPixelIcon(resourceName, out w, out h, out px))
                _showcase.Add(new ShowcaseEntry { Title = title, Creator = creator, Date = date, W = w, H = h, Pixels = px, Client = clientUsed });
        }

        /// <summary>
        /// Builds the layered entry's flat preview from the layer data and creates its texture
        /// right away. The preview loop in BuildShowcaseDataIfNeeded then skips this entry. The
        /// activeLayerLoaded argument is not stored.
        /// </summary>
        private void LoadShowcaseEntryLayered(string title, string creator, DateTime date, int w, int h, int activeLayerLoaded,
            string clientUsed, int[] layerFormats, uint[][] layerData)
        {
            uint[] preview = BuildCompositePixelsFromLayerData(w, h, layerFormats, layerData);

            _showcase.Add(new ShowcaseEntry
            {
                Title = title,
                Creator = creator,
                Date = date,
                W = w,
                H = h,
                Pixels = preview,

                LayerFormats = layerFormats,
                LayerData = layerData,

                PreviewTex = PixelIconTextureFactory.CreateTextureFromPixels(preview, w, h),

                Client = clientUsed
            });
        }

        /// <summary>
        /// Builds a layered entry from one image per layer. Exactly LayerCount names are required;
        /// otherwise nothing is added.
        /// </summary>
        private void LoadShowcaseEntryLayeredFromResources(string[] layerResourceNames, string title, string creator,
            string clientUsed, DateTime date)
        {
            if (layerResourceNames == null || layerResourceNames.Length != LayerCount)
                return;

            int w = 0, h = 0;
            int[] layerFormats = new int[LayerCount];
            uint[][] layerData = new uint[LayerCount][];

            for (int i = 0; i < LayerCount; i++)
            {
                string name = layerResourceNames[i];
                uint[] px;
                int lw, lh;

                // A null or empty name, or an image that fails to load, becomes an empty sparse
                // layer, so missing upper layers are allowed.
                if (string.IsNullOrEmpty(name) || !LoadTextureAsPixelIcon(name, out lw, out lh, out px))
                {
                    layerFormats[i] = PixelLayerFormatSparse;
                    layerData[i] = new uint[0];
                    continue;
                }

                // The first image that loads sets the entry size, and every later layer must match
                // it.
                if (w == 0 && h == 0)
                {
                    w = lw;
                    h = lh;
                }
                else if (lw != w || lh != h)
                {
                    // One mismatched layer cancels the whole entry, including any layers already
                    // converted.
                    NotificationManager.ShowMessage("Layered showcase entry has mismatched PNG sizes.");
                    return;
                }

                // Each pixel is converted to a Color so the same format chooser used for the
                // canvas layers can pick the most compact encoding for each layer.
                Color[] cols = new Color[lw * lh];
                for (int p = 0; p < px.Length; p++)
                    cols[p] = UintToColor(px[p]);

                uint[] dataOut;
                int chosen = ChooseBestLayerFormat(cols, out dataOut);

                layerFormats[i] = chosen;
                layerData[i] = dataOut;
            }

            // If no layer loaded, w stays 0 and no entry is added.
            if (w > 0 && h > 0)
                LoadShowcaseEntryLayered(title, creator, date, w, h, 0, clientUsed, layerFormats, layerData);
        }

        /// <summary>
        /// Fills the gallery once. The order of the calls below is the order in which entries
        /// appear and are paged.
        /// </summary>
        private void BuildShowcaseDataIfNeeded()
        {
            if (_showcase.Count > 0)
                return;

            LoadShowcaseEntry("painter-showcase-Fennel-GaldaRex", "Mr. Ladybug", "Fennel27", "b99 Titanic", new DateTime(2025, 10, 1));
            LoadShowcaseEntry("painter-showcase-Marlowe-Satori", "Satori", "Marlowe", "b99 Titanic", new DateTime(2025, 9, 22));
            LoadShowcaseEntry("painter-showcase-Marlowe-Nue", "Nue", "Marlowe", "b99 Titanic", new DateTime(2025, 9, 26));
            LoadShowcaseEntry("painter-showcase-Tavi-TitanicCookie", "Titanic Logo", "Tavi", "b99 Titanic", new DateTime(2025, 9, 27));
            LoadShowcaseEntry("painter-showcase-Sorrel-TheBigBlack", "The Big Black", "Sorrel", "b99 Titanic", new DateTime(2025, 10, 17));
            LoadShowcaseEntry("painter-showcase-brightquill335-Zangoose", "Zangoose", "brightquill335", "b99 Titanic", new DateTime(2025, 10, 17));
            LoadShowcaseEntry("painter-showcase-pebblo-Slugpup", "Slugpup", "pebblo", "Digital Client", new DateTime(2025, 10, 14));
            LoadShowcaseEntry("painter-showcase-pebblo-WetRat", "Wet Rat", "pebblo", "Digital Client", new DateTime(2025, 10, 14));
            LoadShowcaseEntry("painter-showcase-Juniper-JuniperTitanic", "Juniper Titanic", "Juniper", "Digital Client", new DateTime(2026, 4, 14));
            LoadShowcaseEntry("painter-showcase-vx7k2q0-BeachCrab", "Beach Crab", "vx7k2q0", "Digital Client", new DateTime(2025, 10, 15));
            LoadShowcaseEntry("painter-showcase-Juniper-Practice", "Practice", "Juniper", "Digital Client", new DateTime(2026, 4, 17));
            LoadShowcaseEntry("painter-showcase-Quietlight117-House", "House", "Quietlight117", "Mr. Ladybug Painter Python", new DateTime(2026, 5, 3));
            // The array has eight slots to match the LayerCount check. The first four images are
            // layers from bottom to top, and the null slots become empty layers. If LayerCount is
            // not eight, this entry is skipped.
            LoadShowcaseEntryLayeredFromResources(
            layerResourceNames: new[] {
                "painter-showcase-pebblo-Maractus-1", // bottom
                "painter-showcase-pebblo-Maractus-2",
                "painter-showcase-pebblo-Maractus-3",
                "painter-showcase-pebblo-Maractus-4", // top
                null, null, null, null
            },
            title: "Maractus",
            creator: "pebblo",
            clientUsed: "Digital Client",
            date: new DateTime(2026, 6, 26)
            );

            // Creates preview textures for the flat entries, which were added without one. Layered
            // entries already have theirs.
            foreach (ShowcaseEntry e in _showcase)
            {
                if (e.PreviewTex == null)
                    e.PreviewTex = PixelIconTextureFactory.CreateTextureFromPixels(e.Pixels, e.W, e.H);
            }
        }

        /// <summary>
        /// Refuses to close while chat is visible, which mirrors the open guard.
        /// </summary>
        private void CloseShowcaseOverlay()
        {
            if (ChatEngine.IsVisible)
                return;

            if (backButton != null)
            {
                foreach (pSprite spr in backButton.SpriteCollection)
                    spr.IsClickable = true;
            }

            // Clears everything in the showcase manager, including the frame sprites that page
            // rebuilds keep, so the next open starts empty.
            showcaseSpriteManager.Clear(true);
            _showcaseSprites.Clear();
            showcaseDimBg = null;

            showcaseOpen = false;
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
            openFolderBtn.ToolTip = "View all your exported drawings!";
            gridSpaces.Tooltip = "Toggle the grid spaces on the canvas";
            invertMovement.Tooltip = "Invert the direction that the canvas moves with the arrow key";
            layersBtn.ToolTip = "Manage layers, visibility, and active layer.";

            // Re-enables only the buttons that OpenShowcaseOverlay disabled.
            exportPixelIconBtn.Enabled = true;
            exportPixelIconLegacyBtn.Enabled = true;
            saveImageBtn.Enabled = true;
            resetBtn.Enabled = true;
            importImageBtn.Enabled = true;
            openFolderBtn.Enabled = true;
            layersBtn.Enabled = true;
        }

        /// <summary>
        /// Copies one layer's pixels into a new gridN by gridN texture. Later edits to the layer do
        /// not change the preview, and the caller owns the returned texture. Point filtering keeps
        /// each cell sharp when the small texture is scaled up.
        /// </summary>
        private pTexture BuildLayerPreviewTexture(int layerIndex)
        {
            pTexture t = new pTexture(gridN, gridN);

            Color[] cols = new Color[gridN * gridN];

            Color[] src = layerColors[layerIndex];

            for (int i = 0; i < cols.Length; i++)
                cols[i] = src[i];

            t.SetData(cols);

            if (t.TextureGl != null)
                t.TextureGl.UsePointFiltering = true;

            return t;
        }

        private void ToggleLayersOverlay(bool open)
        {
            if (open)
                OpenLayersOverlay();
            else
                CloseLayersOverlay();
        }

        /// <summary>
        /// Ignores calls when layers are off or the index is out of range. The chosen layer is made
        /// visible if it was hidden, so switching always leaves the active layer shown on the
        /// canvas.
        /// </summary>
        private void SetActiveLayer(int layer)
        {
            if (!HasLayers)
                return;

            if (layer < 0 || layer >= LayerCount)
                return;

            activeLayer = layer;

            if (!layerVisible[activeLayer])
                layerVisible[activeLayer] = true;

            RefreshCanvasTextureLayers();
            NotificationManager.ShowMessage("Switched to " + layerNames[activeLayer]);
        }

        /// <summary>
        /// Pages through the layer rows four at a time with wrap-around. For example, eight layers
        /// give 2 pages, and one page or fewer means nothing to move to.
        /// </summary>
        private void ChangeLayersPage(int direction)
        {
            if (!layersOverlayOpen)
                return;

            int rowsPerPage = 4;
            int pageCount = (LayerCount + rowsPerPage - 1) / rowsPerPage;

            if (pageCount <= 1)
                return;

            layersPage = (layersPage + direction + pageCount) % pageCount;

            int screenH = GameBase.WindowHeightScaled;

            int overlayH = (int)(screenH * 0.4f);
            int overlayY = screenH - overlayH;

            BuildLayersOverlayContent(overlayY, overlayH);
        }

        /// <summary>
        /// Flips one layer's visibility, but refuses to hide the last visible layer. Showing a
        /// layer is always allowed. The active layer can be hidden as long as another layer stays
        /// visible.
        /// </summary>
        private void ToggleLayerVisibility(int layer)
        {
            if (!HasLayers)
                return;

            if (layer < 0 || layer >= LayerCount)
                return;

            int visibleCount = 0;

            for (int i = 0; i < LayerCount; i++)
            {
                if (layerVisible[i])
                    visibleCount++;
            }

            // visibleCount includes this layer, so a count of 1 means this is the only visible
            // layer.
            if (layerVisible[layer] && visibleCount <= 1)
            {
                NotificationManager.ShowMessage("At least one layer must remain visible.");
                return;
            }

            layerVisible[layer] = !layerVisible[layer];

            RefreshCanvasTextureLayers();

            NotificationManager.ShowMessage(
                layerNames[layer] + (layerVisible[layer] ? " shown" : " hidden")
            );
        }

        /// <summary>
        /// Opens the layers panel under the same exclusion rules as the gallery, checking the
        /// gallery flag and chat. Unlike the gallery, it also disables the grid toggle and the
        /// showcase button.
        /// </summary>
        private void OpenLayersOverlay()
        {
            if (layersOverlayOpen || showcaseOpen || ChatEngine.IsVisible)
                return;

            if (backButton != null)
            {
                foreach (pSprite spr in backButton.SpriteCollection)
                    spr.IsClickable = false;
            }

            layersSpriteManager.pointScalingHack = true;
            layersOverlayOpen = true;
            overlayOpen = true;

            backgroundDimLabel.IsClickable = false;
            brushSizeLabel.IsClickable = false;
            backgroundDimSlider.Tooltip = "";
            brushSizeSlider.Tooltip = "";
            customBtn.ToolTip = "";
            editCustomBtn.ToolTip = "";
            importImageBtn.ToolTip = "";
            resetBtn.ToolTip = "";
            saveImageBtn.ToolTip = "";
            exportPixelIconBtn.ToolTip = "";
            exportPixelIconLegacyBtn.ToolTip = "";
            showcaseBtn.ToolTip = "";
            layersBtn.ToolTip = "";
            openFolderBtn.ToolTip = "";
            gridSpaces.Tooltip = "";
            invertMovement.Tooltip = "";

            exportPixelIconBtn.Enabled = false;
            exportPixelIconLegacyBtn.Enabled = false;
            saveImageBtn.Enabled = false;
            resetBtn.Enabled = false;
            importImageBtn.Enabled = false;
            gridSpaces.Enabled = false;
            showcaseBtn.Enabled = false;
            layersBtn.Enabled = false;
            openFolderBtn.Enabled = false;

            int screenW = GameBase.WindowWidthScaled;
            int screenH = GameBase.WindowHeightScaled;

            int overlayH = (int)(screenH * 0.4f);
            int overlayY = screenH - overlayH;

            // The panel background uses the same bottom-40% geometry and depth as the gallery
            // background.
            layersDimBg = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(0f, overlayY), 0.8f, true, Colors.ExtraDarkGray);
            layersDimBg.VectorScale = new Vector2(screenW * 2, overlayH * 2);
            layersDimBg.UseVectorScale = true;
            layersSpriteManager.Add(layersDimBg);

            int rowsPerPage = 4;
            // Opens on the page that holds the active layer. For example, active layer 5 with four
            // rows per page gives page 1.
            layersPage = activeLayer / rowsPerPage;

            BuildLayersOverlayContent(overlayY, overlayH);
        }
    }
}
