using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Input.Handlers;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    /// <summary>
    /// The painter's canvas work: tools, strokes on the active layer with their undo and redo, flood fill,
    /// the zoomed and panned view, and export.
    /// </summary>
    internal partial class GaldaRexPainter
    {
        private Point _lastStrokeCell;

        public override void Update()
        {
            bool pressed = MouseManager.MouseLeft == ButtonState.Pressed || MouseManager.MouseRight == ButtonState.Pressed;

            if (HasLayers && !showcaseOpen && !layersOverlayOpen)
            {
                bool onCanvas = TryGetCanvasCell(MouseManager.MousePosition / GameBase.WindowRatio, out Point cell);

                if (pressed && !lastPressed)
                {
                    _uiCapturedPointer = !onCanvas || IsAnyHudButtonHovered();
                    if (!_uiCapturedPointer)
                        BeginStroke(cell, MouseManager.MouseRight == ButtonState.Pressed);
                }
                else if (pressed && _strokeInProgress && onCanvas && cell != _lastStrokeCell)
                    ContinueStroke(cell);
                else if (!pressed && _strokeInProgress)
                    CommitStroke();
            }

            lastPressed = pressed;

            if (_canvasDirty)
                RefreshCanvasTextureLayers();

            base.Update();
        }

        public override void Draw()
        {
            bgSpriteManager.Draw();
            canvasSpriteManager.Draw();
            uiSpriteManager.Draw();
            sliderSpriteManager.Draw();
            if (layersOverlayOpen)
                layersSpriteManager.Draw();
            if (showcaseOpen)
                showcaseSpriteManager.Draw();
            base.Draw();
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            MouseManager.OnMouseWheelUp -= onMouseWheelUp;
            MouseManager.OnMouseWheelDown -= onMouseWheelDown;
            Menu.BackgroundChanged -= OnGlobalBackgroundChanged;

            bgSpriteManager.Dispose();
            uiSpriteManager.Dispose();
            canvasSpriteManager.Dispose();
            showcaseSpriteManager.Dispose();
            sliderSpriteManager.Dispose();
            layersSpriteManager.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The cell under a point of the standard field, through the view's zoom and pan.
        /// </summary>
        private bool TryGetCanvasCell(Vector2 field, out Point cell)
        {
            cell = Point.Zero;
            if (canvasViewportRect.Width <= 0 || !canvasViewportRect.Contains((int)field.X, (int)field.Y))
                return false;

            cell = new Point((int)((field.X - canvasViewportRect.X) * gridN / canvasViewportRect.Width),
                (int)((field.Y - canvasViewportRect.Y) * gridN / canvasViewportRect.Height));
            return cell.X >= 0 && cell.Y >= 0 && cell.X < gridN && cell.Y < gridN;
        }

        private void BeginStroke(Point cell, bool alt)
        {
            _strokeColor = alt ? currentColorAlt : currentColorMain;
            _stroke.Clear();
            _strokeMap.Clear();

            switch (currentTool)
            {
                case ToolMode.Brush:
                    _strokeInProgress = true;
                    _strokeStartCell = _lastStrokeCell = cell;
                    _strokeStartCellValid = true;
                    WriteBrush(cell.X, cell.Y);
                    break;
                case ToolMode.Fill:
                    FloodFill(cell.X, cell.Y);
                    CommitStroke();
                    break;
                case ToolMode.Eyedropper:
                    Color picked = CompositeVisibleLayers(null)[cell.X + cell.Y * gridN];
                    SelectPaletteColor(picked);
                    AddRecentColor(picked);
                    break;
            }
        }

        /// <summary>
        /// Paints every cell on the line from the last painted cell, so a fast drag leaves no gaps.
        /// </summary>
        private void ContinueStroke(Point cell)
        {
            int dx = cell.X - _lastStrokeCell.X, dy = cell.Y - _lastStrokeCell.Y;
            int steps = Math.Max(Math.Abs(dx), Math.Abs(dy));
            for (int i = 1; i <= steps; i++)
                WriteBrush(_lastStrokeCell.X + (int)Math.Round((float)dx * i / steps), _lastStrokeCell.Y + (int)Math.Round((float)dy * i / steps));
            _lastStrokeCell = cell;
        }

        /// <summary>
        /// Fills the 4-connected area of the clicked cell's colour on the active layer with the stroke colour.
        /// </summary>
        private void FloodFill(int x, int y)
        {
            Color[] pixels = ActiveLayerPixels;
            Color target = pixels[x + y * gridN];
            if (target == _strokeColor)
                return;

            Stack<Point> open = new Stack<Point>();
            open.Push(new Point(x, y));
            while (open.Count > 0)
            {
                Point p = open.Pop();
                if (p.X < 0 || p.Y < 0 || p.X >= gridN || p.Y >= gridN || pixels[p.X + p.Y * gridN] != target)
                    continue;

                WritePixel(p.X, p.Y);
                open.Push(new Point(p.X + 1, p.Y));
                open.Push(new Point(p.X - 1, p.Y));
                open.Push(new Point(p.X, p.Y + 1));
                open.Push(new Point(p.X, p.Y - 1));
            }
        }

        /// <summary>
        /// Ends the stroke in progress and keeps its pixel changes as one undo step.
        /// </summary>
        private void CommitStroke()
        {
            _strokeInProgress = false;
            _strokeStartCellValid = false;
            if (_stroke.Count == 0)
                return;

            _undo.Add(_stroke.ToArray());
            if (_undo.Count > MaxUndoStrokes)
                _undo.RemoveAt(0);
            _redo.Clear();
            _stroke.Clear();
            _strokeMap.Clear();
            _everEdited = true;
            AddRecentColor(_strokeColor);
        }

        private void UndoLastStroke()
        {
            if (_undo.Count == 0)
                return;

            PixelChange[] stroke = _undo[_undo.Count - 1];
            _undo.RemoveAt(_undo.Count - 1);
            for (int i = stroke.Length - 1; i >= 0; i--)
                layerColors[stroke[i].Layer][stroke[i].Index] = stroke[i].OldColor;
            _redo.Add(stroke);
            RefreshCanvasTextureLayers();
        }

        private void RedoLastStroke()
        {
            if (_redo.Count == 0)
                return;

            PixelChange[] stroke = _redo[_redo.Count - 1];
            _redo.RemoveAt(_redo.Count - 1);
            foreach (PixelChange c in stroke)
                layerColors[c.Layer][c.Index] = c.NewColor;
            _undo.Add(stroke);
            RefreshCanvasTextureLayers();
        }

        private void SetTool(ToolMode tool)
        {
            currentTool = tool;
            if (tool != ToolMode.Selection)
                ResetSelection();

            Array tools = Enum.GetValues(typeof(ToolMode));
            for (int i = 0; toolButtons != null && i < toolButtons.Length; i++)
                if (toolButtons[i].Icon != null)
                    toolButtons[i].Icon.CurrentColour = (ToolMode)tools.GetValue(i) == tool ? Color.Yellow : Color.White;
        }

        private void ResetSelection()
        {
            activeSelection = creatingSelection = creatingSelectionQueued = draggingSelection = false;
            selectionRect = Rectangle.Empty;
            if (selectionSprite != null)
                selectionSprite.VectorScale = Vector2.Zero;
        }

        /// <summary>
        /// The visible layers stacked, the top opaque pixel winning; written into <paramref name="into"/> when given.
        /// </summary>
        private Color[] CompositeVisibleLayers(Color[] into)
        {
            RebuildComposite();
            if (into == null)
                return compositedColors;
            Array.Copy(compositedColors, into, Math.Min(into.Length, compositedColors.Length));
            return into;
        }

        private void EnsureTileScratch()
        {
            int size = canvasRect.Width * canvasRect.Height;
            if (_tileScratch == null || _tileScratch.Length != size)
                _tileScratch = new Color[size];
        }

        /// <summary>
        /// Uploads the cells, each drawn as a square of canvas texels, to the canvas texture.
        /// </summary>
        private void RefreshCanvasTexture(Color[] cells)
        {
            BeginCanvasDirty();
            if (canvasSprite?.Texture == null)
                return;

            EnsureTileScratch();
            int side = canvasRect.Width, cellPx = side / gridN;
            for (int y = 0; y < gridN * cellPx; y++)
                for (int x = 0; x < gridN * cellPx; x++)
                    _tileScratch[x + y * side] = cells[x / cellPx + y / cellPx * gridN];
            canvasSprite.Texture.SetData(_tileScratch);
        }

        /// <summary>
        /// Places the canvas and its grid by the zoom (fitted to the space under the header) and the pan.
        /// </summary>
        private void ApplyViewTransform()
        {
            _zoom = MathHelper.Clamp(_zoom, ZOOM_MIN, ZOOM_MAX);
            float scale = (480f - CanvasTop - 8) / MaxCanvasSide * _zoom;
            Vector2 position = new Vector2(CanvasLeft, CanvasTop) + _pan;

            foreach (pSprite s in new[] { gridSprite, canvasSprite })
            {
                if (s == null) continue;
                s.Position = position;
                s.CurrentScale = scale;
            }

            canvasViewportRect = new Rectangle((int)position.X, (int)position.Y, (int)(canvasRect.Width * scale), (int)(canvasRect.Height * scale));
        }

        /// <summary>
        /// Zooms by a factor, keeping the point at the middle of the canvas's base place where it is.
        /// </summary>
        private void ZoomAtCenter(float factor)
        {
            float oldZoom = _zoom;
            _zoom = MathHelper.Clamp(_zoom * factor, ZOOM_MIN, ZOOM_MAX);
            float baseSide = (480f - CanvasTop - 8) / MaxCanvasSide * canvasRect.Width;
            Vector2 centre = new Vector2(baseSide / 2);
            _pan = centre - (centre - _pan) * (_zoom / oldZoom);
        }

        private bool onMouseWheelUp(object sender, EventArgs e)
        {
            if (!canvasViewportRect.Contains((int)(MouseManager.MousePosition.X / GameBase.WindowRatio), (int)(MouseManager.MousePosition.Y / GameBase.WindowRatio)))
                return false;
            ZoomAtCenter(ZOOM_STEP);
            ApplyViewTransform();
            return true;
        }

        private bool onMouseWheelDown(object sender, EventArgs e)
        {
            if (!canvasViewportRect.Contains((int)(MouseManager.MousePosition.X / GameBase.WindowRatio), (int)(MouseManager.MousePosition.Y / GameBase.WindowRatio)))
                return false;
            ZoomAtCenter(1f / ZOOM_STEP);
            ApplyViewTransform();
            return true;
        }

        /// <summary>
        /// CTRL+Z/Y undo and redo, CTRL+(1-8) picks a layer and CTRL+H hides or shows it (the layers overlay's hint).
        /// </summary>
        private bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (!KeyboardHandler.IsKeyDown(Keys.LeftControl) && !KeyboardHandler.IsKeyDown(Keys.RightControl))
                return false;

            if (k == Keys.Z) UndoLastStroke();
            else if (k == Keys.Y) RedoLastStroke();
            else if (k == Keys.H) ToggleLayerVisibility(activeLayer);
            else if (k >= Keys.D1 && k <= Keys.D8) SetActiveLayer(k - Keys.D1);
            else return false;
            return true;
        }

        private void OnGlobalBackgroundChanged(object sender, EventArgs e)
        {
            if (localBackground != null)
            {
                bgSpriteManager.Remove(localBackground);
                localBackground.Dispose();
                localBackground = null;
            }

            if (Menu.s_MenuBackground != null && !Menu.s_MenuBackground.Disposable)
            {
                localBackground = Menu.MakeBackgroundSprite();
                bgSpriteManager.Add(localBackground);
            }
        }

        private static bool IsSpriteUnderMouse(pSprite s) => s != null && s.Hovering;

        private static bool IsAnySpriteUnderMouse(IEnumerable<pSprite> sprites)
        {
            foreach (pSprite s in sprites)
                if (IsSpriteUnderMouse(s)) return true;
            return false;
        }

        private static bool IsAnyButtonUnderMouse(pButton b) => b != null && IsAnySpriteUnderMouse(b.SpriteCollection);

        private static bool IsAnyDropdownUnderMouse(IDropdown d) => d != null && IsAnySpriteUnderMouse(d.SpriteCollection);

        private static bool IsAnyCheckboxUnderMouse(pCheckbox c) => c != null && IsAnySpriteUnderMouse(c.SpriteCollection);

        private static bool TryMapSizeToEnum(int w, out PainterCanvasSize size)
        {
            size = (PainterCanvasSize)w;
            return Enum.IsDefined(typeof(PainterCanvasSize), size);
        }

        /// <summary>
        /// Loads a single picture (AARRGGBB) onto the first layer.
        /// </summary>
        private void ApplyLoadedPixels(uint[] pixels, int w, int h)
        {
            Color[][] layers = new Color[LayerCount][];
            layers[0] = ConvertUintPixelsToColors(pixels);
            ApplyLoadedLayerColors(layers, 0);
        }

        /// <summary>
        /// Loads layers stored in the sparse, dense or run formats, each decoded on its own.
        /// </summary>
        private void ApplyLoadedPixelsV2(int w, int h, int activeLayerLoaded, int[] layerFormats, uint[][] layerData)
        {
            Color[][] layers = new Color[LayerCount][];
            for (int i = 0; i < LayerCount && i < layerData.Length; i++)
            {
                uint[][] one = new uint[LayerCount][];
                one[i] = layerData[i];
                layers[i] = ConvertUintPixelsToColors(BuildCompositePixelsFromLayerData(w, h, layerFormats, one));
            }
            ApplyLoadedLayerColors(layers, activeLayerLoaded);
        }

        private string ExportPath(string extension)
        {
            string folder = Path.Combine("Exports", "ladybug-painter");
            Directory.CreateDirectory(folder);
            string username = string.IsNullOrEmpty(ConfigManager.sUsername) ? "Guest" : ConfigManager.sUsername;
            return Path.Combine(folder, string.Format("{0}_painting_{1}x{2}_{3:yyyyMMdd_HHmmss}.{4}", username, gridN, gridN, DateTime.Now, extension));
        }

        /// <summary>
        /// Saves the visible layers as a picture in the chosen format and size.
        /// </summary>
        private string ExportImage()
        {
            if (showcaseOpen)
                return null;

            try
            {
                Color[] cells = CompositeVisibleLayers(null);
                uint[] pixels = new uint[cells.Length];
                for (int i = 0; i < cells.Length; i++)
                    pixels[i] = ColorToUint(cells[i]);

                ExportImageFormat format = ConfigManager.sPainterExportImageFormat;
                ImageFormat[] formats = { ImageFormat.Png, ImageFormat.Jpeg, ImageFormat.Bmp, ImageFormat.Gif, ImageFormat.Tiff, ImageFormat.Icon };
                string[] extensions = { "png", "jpg", "bmp", "gif", "tiff", "ico" };
                string fullPath = ExportPath(extensions[(int)format]);

                int size = (int)ConfigManager.sPainterExportImageSize;
                PixelIconTextureFactory.SavePixels(pixels, gridN, gridN, fullPath, formats[(int)format], size > 0 ? size : null, 90);

                NotificationManager.ShowMessageMassive("Exported image to:\n" + fullPath, 2000, NotificationManager.NotificationType.Info);
                return fullPath;
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Image export failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// The legacy project file: the visible picture as generated C# text.
        /// </summary>
        private void ExportPixelIcon()
        {
            if (showcaseOpen)
                return;

            try
            {
                Color[] cells = CompositeVisibleLayers(null);
                uint[] pixels = new uint[cells.Length];
                for (int i = 0; i < cells.Length; i++)
                    pixels[i] = ColorToUint(cells[i]);

                string fullPath = ExportPath("cs");
                File.WriteAllText(fullPath, GeneratePixelIconCs(SanitizeIdentifier(Path.GetFileNameWithoutExtension(fullPath)), pixels, gridN, gridN));
                NotificationManager.ShowMessageMassive("Exported legacy Pixel Icon to:\n" + fullPath, 2000, NotificationManager.NotificationType.Info);
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("PixelIcon export failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Imports a project file: a v3 binary (.mrlbpi) or the legacy C# text that ExportPixelIcon writes.
        /// </summary>
        private void ImportPixelIconText()
        {
            string path;
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Mr. Ladybug Painter projects|*.mrlbpi;*.cs;*.txt|All files|*.*" })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                path = dialog.FileName;
            }

            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                if (IsV3Binary(bytes))
                {
                    if (!TryParsePixelIconV3(bytes, out int w3, out int h3, out int active, out _, out Color[][] layers) || !TryMapSizeToEnum(w3, out PainterCanvasSize size3))
                        throw new InvalidDataException("not a readable v3 project");
                    ConfirmOrImport(() => DoImportPixelIconV3(size3, w3, h3, active, layers));
                    return;
                }

                string text = File.ReadAllText(path);
                Match w = Regex.Match(text, @"_Width\s*=\s*(\d+)");
                Match h = Regex.Match(text, @"_Height\s*=\s*(\d+)");
                MatchCollection values = Regex.Matches(text, @"0x([0-9A-Fa-f]{8})u");
                if (!w.Success || !h.Success || !TryMapSizeToEnum(int.Parse(w.Groups[1].Value), out PainterCanvasSize size))
                    throw new InvalidDataException("no width and height");

                uint[] data = new uint[values.Count];
                for (int i = 0; i < data.Length; i++)
                    data[i] = Convert.ToUInt32(values[i].Groups[1].Value, 16);
                int width = int.Parse(w.Groups[1].Value), height = int.Parse(h.Groups[1].Value);
                ConfirmOrImport(() => DoImportPixelIconText(size, width, height, data));
            }
            catch (Exception ex)
            {
                NotificationManager.ShowMessage("Import failed: " + ex.Message);
            }
        }
    }
}
