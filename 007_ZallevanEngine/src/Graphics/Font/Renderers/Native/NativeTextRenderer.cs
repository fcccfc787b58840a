/*
 * Renders text with System.Drawing (GDI+) into a 32-bit ARGB bitmap and measures it, including a
 * bounding box per character. Fonts are registered from raw bytes into private font collections.
 * They are then resolved by name and style and cached per face, size and style until ClearCache
 * disposes them. RenderText and MeasureText both call calculateForRender, which adjusts the size
 * for DPI, picks the font, measures the string and works out the bitmap size and character
 * regions. RenderText then paints background, border, shadow and text through renderTextInternal.
 * Both public methods hold one static lock shared by every instance, and they turn any exception
 * into a logged null result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using Zallevan.Engine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Rectangle = System.Drawing.Rectangle;

namespace Zallevan.Engine.Graphics.Font.Renderers.Native
{
    using Graphics = System.Drawing.Graphics;

    public class NativeTextRenderer : ITextRenderer
    {
        /// <summary>
        /// Shared by all instances and computed once from the first measuring Graphics; 96 DPI
        /// gives 1, while 144 DPI gives about 0.667, shrinking a size of 12 to 8.
        /// </summary>
        private static float dpiRatio;

        /// <summary>
        /// Fonts registered by AddFont, searched in insertion order by loadFont.
        /// </summary>
        private readonly List<FontCollectionItem> fontCollection = [];
        /// <summary>
        /// Keyed by face name, scaled size and style number; the cache owns each Font until
        /// ClearCache disposes it.
        /// </summary>
        private readonly Dictionary<string, System.Drawing.Font> fontCache = [];

        /// <summary>
        /// Static, so calls on every instance are serialised, which also guards the static
        /// dpiRatio.
        /// </summary>
        private static readonly object renderLock = new();
        /// <summary>
        /// Shared brushes reused by every draw; renderTextInternal disposes only the brushes it
        /// creates itself.
        /// </summary>
        private static readonly Brush shadowBrush = new SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 0));
        private static readonly Brush greyBrush = new SolidBrush(System.Drawing.Color.FromArgb(160, 20, 20, 20));

        public bool IsImmediate => false;

        /// <summary>
        /// Subclasses can override these quality settings; the hint is set on the measuring
        /// Graphics and copied onto the bitmap's Graphics.
        /// </summary>
        protected virtual TextRenderingHint TextRenderingHint => TextRenderingHint.AntiAlias;
        protected virtual SmoothingMode SmoothingMode => SmoothingMode.HighQuality;
        protected virtual InterpolationMode InterpolationMode => InterpolationMode.HighQualityBicubic;

        /// <summary>
        /// Allow for custom shadow types to be disabled.
        /// </summary>
        protected virtual bool AllowShadows => true;

        /// <summary>
        /// Returns null when measuring fails or any exception is thrown; a successful call returns
        /// a newly created bitmap, which the caller then owns.
        /// </summary>
        public RenderedText RenderText(FontFace font, string text, float fontSize, float scale, Vector2 originPosition, Vector2 position, Color color, FontShadowType shadow, FontStyle style, TextAlignment alignment, Color background, Color border, int borderWidth, Vector4 cornerBounds, Vector2 padding, Vector2 restrictBounds)
        {
            lock (renderLock)
            {
                // A Graphics for the screen (null window handle) supplies the DPI and the
                // measuring surface; it and the StringFormat are disposed when the call ends.
                try
                {
                    using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
                    using StringFormat sf = new StringFormat();

                    // When a subclass turns shadows off, any requested shadow type is dropped
                    // before drawing.
                    if (AllowShadows == false)
                        shadow = FontShadowType.None;

                    // text, fontSize and restrictBounds come back changed: digits may be remapped,
                    // empty text becomes a space, the size is DPI-adjusted and the bounds are
                    // scaled, and the drawing below uses those changed values.
                    RenderCalculations? calc = calculateForRender(
                        graphics, sf, font, ref text, ref fontSize, scale, style,
                        alignment, background, padding, ref restrictBounds);
                    if (calc == null) return null;

                    return renderTextInternal(graphics, sf, calc, text, color, shadow, background,
                                              border, borderWidth, cornerBounds, padding,
                                              restrictBounds);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Runs the same measuring step as RenderText without drawing, then widens the result for
        /// trailing spaces.
        /// </summary>
        public MeasuredText? MeasureText(
            FontFace font,
            string text,
            float fontSize,
            float scale,
            FontStyle style,
            TextAlignment alignment,
            Color background,
            Vector2 padding,
            Vector2 restrictBounds
        )
        {
            lock (renderLock)
            {
                try
                {
                    using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
                    using StringFormat sf = new StringFormat();

                    RenderCalculations? calc = calculateForRender(
                        graphics, sf, font, ref text, ref fontSize, scale, style,
                        alignment, background, padding, ref restrictBounds);
                    if (calc == null) return null;

                    // Counts leading and trailing spaces. i ends one past the first non-space, so
                    // the trailing scan stops before it; "  ab " gives 2 leading and 1 trailing.
                    // For all spaces, e.g. "   ", the trailing scan finds none, so the leading
                    // count of 3 is added to it instead.
                    int spacePrefix = 0;
                    int spacePostfix = 0;
                    int i = 0;
                    while (i < text.Length && text[i++] == ' ') spacePrefix++;
                    int j = text.Length - 1;
                    while (j >= i && text[j--] == ' ') spacePostfix++;
                    if (spacePrefix == text.Length) spacePostfix += spacePrefix;

                    // Each trailing space adds an estimated 5.145 at size 12, scaled by the
                    // DPI-adjusted size and scale; two spaces at size 12, scale 1 and 96 DPI add
                    // 10.29.
                    Vector2 measurement = new Vector2(
                        calc.Width + spacePostfix * 5.145f * fontSize * scale / 12f,
                        calc.Height
                    );
                    return new MeasuredText
                   {
                        Measurements = measurement,
                        CharacterRegions = calc.CharacterRegions,
                    };
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Shared measuring step for RenderText and MeasureText. It changes sf's alignment, the
        /// Graphics hint and the caller's text, size and bounds through ref. It returns null only
        /// when MeasureString throws InvalidOperationException.
        /// </summary>
        private RenderCalculations? calculateForRender(Graphics graphics, StringFormat sf, FontFace font,
                                                       ref string text, ref float fontSize, float scale,
                                                       FontStyle style, TextAlignment alignment,
                                                       Color background, Vector2 padding,
                                                       ref Vector2 restrictBounds)
        {
            if (dpiRatio == 0) dpiRatio = 96f / graphics.DpiX; // calculate on first run instead of each call
            // Multiplying by 96/DPI keeps the point size producing the same pixel height it would
            // have at 96 DPI.
            fontSize *= dpiRatio;

            graphics.TextRenderingHint = TextRenderingHint;

            string fontFace = ZallevanFont.GetFontFace(font);

            // For the two Aller faces each digit is moved up 63500 code points, so '0' (48)
            // becomes 63548; this happens before measuring, so sizes and regions use the replaced
            // characters.
            if (font is FontFace.AllerLight or FontFace.AllerRegular)
            {
                for (char i = '0'; i <= '9'; ++i)
                    text = text.Replace(i, (char)(i + 63500));
            }

            // && binds tighter than ||, so " Light" is dropped when the DPI-adjusted size (scale
            // not applied) is under 20 and the face ends with it, or whenever Bold is requested;
            // "X Light" at 16 becomes "X".
            if (fontSize < 20f && fontFace.EndsWith(" Light") || style.HasFlag(FontStyle.Bold))
                fontFace = fontFace.Replace(" Light", string.Empty);

            // LeftFixed also maps to Near; any other value keeps the StringFormat's current
            // alignment.
            sf.Alignment = alignment switch
            {
                TextAlignment.Left or TextAlignment.LeftFixed => StringAlignment.Near,
                TextAlignment.Centre => StringAlignment.Center,
                TextAlignment.Right => StringAlignment.Far,
                _ => sf.Alignment
            };

            // The font is requested at the final drawn size, size times scale, and comes from the
            // cache when that exact key was seen before.
            System.Drawing.Font drawingFont = getFont(fontFace, fontSize * scale, style);

            // The bounds are scaled to match the font; because restrictBounds is ref, the caller's
            // value changes too.
            if (scale != 1)
                restrictBounds *= scale;

            SizeF size;

            try
            {
                // An empty string becomes one space, so measuring and region building always have
                // a character; the caller receives this space through ref.
                if (text.Length == 0)
                    text = " ";

                if (restrictBounds != Vector2.Zero)
                {
                    // measure within a given bounding size.
                    size = graphics.MeasureString
                    (text, drawingFont, new SizeF(restrictBounds.X, restrictBounds.Y), sf);
                }
                else
                    size = graphics.MeasureString(text, drawingFont);
            }
            catch (InvalidOperationException)
            {
                return null;
            }

            // Adding 1 before truncating rounds partial pixels up, e.g. 37.4 becomes 38 (and
            // exactly 37 also becomes 38).
            int width = (int)(size.Width + 1);
            int height = (int)(size.Height + 1);

            // A height restriction always wins; a width restriction replaces the measured width
            // only for alignments other than Left or for a visible background, so plain
            // left-aligned text keeps its tight width.
            if (restrictBounds.Y != 0) height = (int)restrictBounds.Y;
            if (restrictBounds.X != 0 && (alignment != TextAlignment.Left || background.A > 0))
                width = (int)restrictBounds.X;

            // only applies when bounds are not restricted.
            if (padding != Vector2.Zero && restrictBounds == Vector2.Zero)
            {
                // For example, padding (4, 2) adds 8 pixels of width and 4 of height.
                width += (int)(padding.X * 2);
                height += (int)(padding.Y * 2);
            }

            // Shadow and outline offset: size times scale over 14, clamped to 0.5..1, so 7 gives
            // 0.5, 10.5 gives 0.75 and 28 gives 1.
            float offset = Math.Max(0.5f, Math.Min(1, fontSize * scale / 14));

            // create character regions.
            var regions = determineCharacterRegions(text, drawingFont, graphics, sf,
                                                    padding, restrictBounds);
            return new RenderCalculations(drawingFont, offset, width, height, regions);
        }

        /// <summary>
        /// Registers a font from raw bytes, taking only the first family found and storing it under
        /// the given style. On success the collection and the unmanaged copy stay alive, since the
        /// stored FontFamily depends on them.
        /// </summary>
        public void AddFont(byte[] fontData, FontStyle style)
        {
            PrivateFontCollection pfc = new PrivateFontCollection();
            nint ptrFontData = 0;

            try
            {
                // Empty data skips allocation and leaves pfc without families, so the release
                // branch below runs.
                if (fontData.Length > 0)
                {
                    // copy font data to unmanaged memory, which stays valid while the font is in use.
                    ptrFontData = Marshal.AllocCoTaskMem(fontData.Length);
                    Marshal.Copy(fontData, 0, ptrFontData, fontData.Length);
                    // add byte memory font to pfc, so we can create a font later
                    pfc.AddMemoryFont(ptrFontData, fontData.Length);
                }
            }
            catch (Exception e)
            {
                // Errors are only logged; the family count check decides whether anything is kept.
                Console.WriteLine(e);
            }

            if (pfc.Families.Length == 0)
            {
                // Nothing usable was loaded, so the collection and any unmanaged copy are released
                // and no entry is added.
                pfc.Dispose();
                if (ptrFontData != 0) Marshal.FreeCoTaskMem(ptrFontData);
                return;
            }

            FontCollectionItem fontInfo = new FontCollectionItem
           {
                Family = pfc.Families[0],
                Style = style
            };

            fontCollection.Add(fontInfo);
        }

        /// <summary>
        /// Returns a cached Font or creates one, preferring a family added through AddFont and
        /// otherwise falling back to an installed font of that name; face "A" at 16 with Bold gives
        /// the key "A|16|1".
        /// </summary>
        private System.Drawing.Font getFont(string fontFace, float size, FontStyle fs)
        {
            string key = fontFace + "|" + size + "|" + (int)fs;

            if (fontCache.TryGetValue(key, out System.Drawing.Font value))
                return value;

            var family = loadFont(fontFace, fs);

            if (family is null) // custom font not added, fallback to os.
                value = new System.Drawing.Font(fontFace, size, fs);
            else value = new System.Drawing.Font(family, size, fs);

            // The assignment both stores the new font and returns it; the cache keeps it until
            // ClearCache.
            return fontCache[key] = value;
        }

        /// <summary>
        /// Finds an added family with a matching name after removing every "res:" from the
        /// requested name. The first match is taken, then replaced only by an entry whose style
        /// overlap with the request is numerically larger. Asking for Bold|Italic over Regular,
        /// Bold and Italic entries moves from Regular (0) to Bold (1) to Italic (2). Returns null
        /// when nothing matches.
        /// </summary>
        private FontFamily? loadFont(string fontFace, FontStyle style)
        {
            // remove any res: prefixes from font names, we don't need them.
            if (fontFace.StartsWith("res:"))
                fontFace = fontFace.Replace("res:", string.Empty);

            FontFamily? fontFamily = null;
            FontStyle fontFamilyStyle = FontStyle.Regular;

            foreach (FontCollectionItem item in fontCollection)
            {
                // check the name matches
                if (item.Family.Name != fontFace)
                    continue;

                // additional check in case a font has the same name.
                if (fontFamily is null || ((item.Style & style) > fontFamilyStyle))
                {
                    // choose it if
                    //  - it's our first matching font family with this name
                    //  - or this font family matches the font style better than the previous one

                    fontFamily = item.Family;
                    fontFamilyStyle = item.Style & style;
                }
            }

            return fontFamily;
        }

        /// <summary>
        /// Fonts are disposed as well as removed, so the next getFont call creates fresh ones.
        /// </summary>
        public void ClearCache()
        {
            foreach (System.Drawing.Font font in fontCache.Values)
                font.Dispose();

            fontCache.Clear();
        }

        /// <summary>
        /// Paints into a new bitmap of the computed size: background and border first, then any
        /// shadow or outline copies, then the text, so later draws cover earlier ones. The bitmap
        /// is returned undisposed. With bounds, text is drawn into rectangles using sf; without
        /// them, it is drawn at the padding point with no format.
        /// </summary>
        private RenderedText renderTextInternal
       (Graphics graphics,
            StringFormat sf,
            RenderCalculations calc,
            string text,
            Color color,
            FontShadowType shadow,
            Color background,
            Color border,
            int borderWidth,
            Vector4 cornerBounds,
            Vector2 padding,
            Vector2 restrictBounds
        )
        {
            var bitmap = new Bitmap(calc.Width, calc.Height, PixelFormat.Format32bppArgb);

            using Graphics g = Graphics.FromImage(bitmap);
            // Uses the same hint that was applied while measuring.
            g.TextRenderingHint = graphics.TextRenderingHint;
            g.SmoothingMode = SmoothingMode;
            g.InterpolationMode = InterpolationMode;

            if (background.A > 0) // some elements draw as background + border.
            {
                // check if we are rendering with rounded corners.
                if (cornerBounds != Vector4.Zero)
                {
                    // The background fills the rounded outline built from cornerBounds over the
                    // whole bitmap area.
                    using (var backgroundBrush = new SolidBrush(ColorHelper.CConvert(background)))
                        fillRoundedRectangle(g, new Rectangle(0, 0, calc.Width, calc.Height),
                            backgroundBrush, cornerBounds);

                    if (borderWidth > 0)
                    {
                        // The rounded border rectangle shrinks width and height by half the pen
                        // width rounded up, e.g. width 3 removes 2.
                        Rectangle borderRect = new Rectangle(
                            0, 0,
                            calc.Width - (int)Math.Ceiling(borderWidth / 2f),
                            calc.Height - (int)Math.Ceiling(borderWidth / 2f)
                        );
                        using var borderPen = new Pen(ColorHelper.CConvert(border), borderWidth);
                        drawRoundedRectangle(g, borderRect,
                            borderPen,
                            cornerBounds
                        );
                    }
                }
                else
                {
                    // straight corners.
                    g.Clear(ColorHelper.CConvert(background));

                    // Straight borders are inset by half the pen width and shrunk by the full
                    // width, e.g. width 4 draws from (2, 2) with size reduced by 4, because a pen
                    // is centred on the rectangle's edge.
                    if (borderWidth > 0)
                        using (var borderPen = new Pen(ColorHelper.CConvert(border), borderWidth))
                            g.DrawRectangle(borderPen,
                                new Rectangle(borderWidth / 2,
                                    borderWidth / 2,
                                    calc.Width - borderWidth,
                                    calc.Height - borderWidth)
                            );
                }
            }
            else
            {
                // Without a background, the bitmap is filled with the text colour at alpha 1
                // rather than left fully transparent.
                g.Clear(System.Drawing.Color.FromArgb(1, color.R, color.G, color.B));
            }

            using var brush = new SolidBrush(ColorHelper.CConvert(color));

            if (restrictBounds != Vector2.Zero)
            {
                // The drawing box is the scaled bounds minus padding on both sides, placed at the
                // padding; bounds 200 with padding 10 give a 180-wide box starting at x 10.
                restrictBounds.X -= padding.X * 2;
                restrictBounds.Y -= padding.Y * 2;

                switch (shadow)
                {
                    // Drop shadow: two copies shifted down by the offset, one to the left and one
                    // to the right.
                    case FontShadowType.Normal:
                        g.DrawString(text, calc.Font, shadowBrush,
                            new RectangleF(padding.X - calc.Offset,
                                calc.Offset + padding.Y, restrictBounds.X,
                                restrictBounds.Y), sf);
                        g.DrawString(text, calc.Font, shadowBrush,
                            new RectangleF(padding.X + calc.Offset,
                                calc.Offset + padding.Y, restrictBounds.X,
                                restrictBounds.Y),
                            sf);
                        break;
                    case FontShadowType.Border:
                        // Outline: four copies at the diagonal offsets. The shared grey brush is
                        // used unless there is no background, a 1-pixel border width and a visible
                        // border colour; then a border-colour brush is made and disposed
                        // afterwards.
                        var borderBrush = greyBrush;

                        if (background.A == 0 && borderWidth == 1 && border.A > 0)
                            borderBrush = new SolidBrush(ColorHelper.CConvert(border));

                        g.DrawString(text, calc.Font, borderBrush,
                            new RectangleF(padding.X + calc.Offset,
                                padding.Y + calc.Offset, restrictBounds.X,
                                restrictBounds.Y),
                            sf);
                        g.DrawString(text, calc.Font, borderBrush,
                            new RectangleF(padding.X + calc.Offset,
                                padding.Y - calc.Offset, restrictBounds.X,
                                restrictBounds.Y),
                            sf);
                        g.DrawString(text, calc.Font, borderBrush,
                            new RectangleF(padding.X - calc.Offset,
                                padding.Y + calc.Offset, restrictBounds.X,
                                restrictBounds.Y),
                            sf);
                        g.DrawString(text, calc.Font, borderBrush,
                            new RectangleF(padding.X - calc.Offset,
                                padding.Y - calc.Offset, restrictBounds.X,
                                restrictBounds.Y),
                            sf);
                        if (borderBrush != greyBrush) borderBrush.Dispose();
                        break;
                }

                // The main text is drawn last so it sits over the shadow or outline.
                g.DrawString(text, calc.Font, brush, new RectangleF(padding.X,
                    padding.Y,
                    restrictBounds.X,
                    restrictBounds.Y),
                    sf);
            }
            else
            {
                // Same shadow and outline layout as above, drawn at points offset from the padding
                // with no StringFormat.
                switch (shadow)
                {
                    case FontShadowType.Normal:
                        g.DrawString(text, calc.Font, shadowBrush,
                            padding.X - calc.Offset, padding.Y + calc.Offset);
                        g.DrawString(text, calc.Font, shadowBrush,
                            padding.X + calc.Offset, padding.Y + calc.Offset);
                        break;
                    case FontShadowType.Border:
                        var borderBrush = greyBrush;

                        if (background.A == 0 && borderWidth == 1 && border.A > 0)
                            borderBrush = new SolidBrush(ColorHelper.CConvert(border));

                        g.DrawString(text, calc.Font, borderBrush, padding.X + calc.Offset,
                            padding.Y + calc.Offset);
                        g.DrawString(text, calc.Font, borderBrush, padding.X - calc.Offset,
                            padding.Y + calc.Offset);
                        g.DrawString(text, calc.Font, borderBrush, padding.X + calc.Offset,
                            padding.Y - calc.Offset);
                        g.DrawString(text, calc.Font, borderBrush, padding.X - calc.Offset,
                            padding.Y - calc.Offset);
                        if (borderBrush != greyBrush) borderBrush.Dispose();
                        break;
                }

                g.DrawString(text, calc.Font, brush, padding.X, padding.Y);
            }

            // The measurements report the full bitmap size, padding included.
            return new RenderedText
           {
                Measurements = new Vector2(calc.Width, calc.Height),
                Bitmap = bitmap,
                CharacterRegions = calc.CharacterRegions
            };
        }

        /// <summary>
        /// Returns one bounding box per character of text, in the coordinates the text is drawn at.
        /// The layout rectangle starts at the padding, and a zero bound on either axis becomes
        /// unbounded.
        /// </summary>
        private static RectangleF[] determineCharacterRegions(
            string text,
            System.Drawing.Font f,
            Graphics graphics,
            StringFormat sf,
            Vector2 padding,
            Vector2 restrictBounds
        )
        {
            // Graphics.MeasureCharacterRanges has a limitation of 32 ranges at a time.
            // For strings longer than that, we need to do this in chunks.

            var regions = new RectangleF[text.Length];
            // One more chunk than there are full 32-character blocks: 70 characters give chunks of
            // 32, 32 and 6, and exactly 64 give a third chunk of length 0.
            int chunks = text.Length / 32 + 1;

            // This changes the caller's StringFormat, which renderTextInternal uses only when
            // bounds are set, so drawing is unaffected.
            if (restrictBounds == Vector2.Zero)
                sf.Alignment = StringAlignment.Near; // unrestricted text is drawn without a layout format

            for (int chunk = 0; chunk < chunks; ++chunk)
            {
                int startIndex = chunk * 32;
                int chunkLength = Math.Min(text.Length - startIndex, 32);

                var ranges = new CharacterRange[chunkLength];

                for (int i = 0; i < chunkLength; ++i)
                    ranges[i] = new CharacterRange(startIndex + i, 1);

                sf.SetMeasurableCharacterRanges(ranges);

                // The layout size is the bounds minus padding on both sides, matching the
                // rectangle renderTextInternal draws into.
                Region[] rangeRegions =
                    graphics.MeasureCharacterRanges(text, f,
                        new RectangleF(padding.X,
                            padding.Y,
                            restrictBounds.X == 0 ? float.PositiveInfinity : restrictBounds.X - padding.X * 2,
                            restrictBounds.Y == 0 ? float.PositiveInfinity : restrictBounds.Y - padding.Y * 2)
                        , sf);

                for (int i = 0; i < chunkLength; ++i)
                {
                    // Each Region is turned into its bounding rectangle and disposed straight
                    // away.
                    var r = rangeRegions[i];
                    regions[i + startIndex] = r.GetBounds(graphics);
                    r.Dispose();
                }
            }

            return regions;
        }

        /// <summary>
        /// Both rounded helpers build a fresh path per call and dispose it once painted.
        /// </summary>
        private static void fillRoundedRectangle(
            Graphics graphics,
            Rectangle rectangle,
            Brush brush,
            Vector4 corners
        )
        {
            using GraphicsPath path = roundedPath(rectangle, corners);
            graphics.FillPath(brush, path);
        }

        private static void drawRoundedRectangle(
            Graphics graphics,
            Rectangle rectangle,
            Pen pen,
            Vector4 corners
        )
        {
            using GraphicsPath path = roundedPath(rectangle, corners);
            graphics.DrawPath(pen, path);
        }

        /// <summary>
        /// Traces the outline clockwise from the top edge: W is used for the top-right corner, X
        /// for bottom-right, Y for bottom-left and Z for top-left. Each value is doubled into an
        /// arc diameter, e.g. 4 gives an 8-pixel arc, and a value that truncates to 0 skips that
        /// corner's arc.
        /// </summary>
        private static GraphicsPath roundedPath(Rectangle r, Vector4 corners)
        {
            var path = new GraphicsPath();

            int d = (int)(corners.W * 2);
            path.AddLine(r.Left + d, r.Top, r.Right - d, r.Top);

            if (d > 0)
                path.AddArc(Rectangle.FromLTRB(r.Right - d, r.Top, r.Right, r.Top + d), -90, 90);

            d = (int)(corners.X * 2);
            path.AddLine(r.Right, r.Top + d, r.Right, r.Bottom - d);

            if (d > 0)
                path.AddArc(Rectangle.FromLTRB(r.Right - d, r.Bottom - d, r.Right, r.Bottom), 0,
                    90);

            d = (int)(corners.Y * 2);
            path.AddLine(r.Right - d, r.Bottom, r.Left + d, r.Bottom);

            if (d > 0)
                path.AddArc(Rectangle.FromLTRB(r.Left, r.Bottom - d, r.Left + d, r.Bottom), 90,
                    90);

            d = (int)(corners.Z * 2);
            path.AddLine(r.Left, r.Bottom - d, r.Left, r.Top + d);

            if (d > 0)
                path.AddArc(Rectangle.FromLTRB(r.Left, r.Top, r.Left + d, r.Top + d), 180, 90);

            // CloseFigure joins the last point back to the first, so FillPath and DrawPath treat
            // the outline as closed.
            path.CloseFigure();
            return path;
        }

        #region Nested Types

        /// <summary>
        /// Encapsulates the parameters determined when measuring or
        /// rendering text.
        /// </summary>
        private record RenderCalculations(
            System.Drawing.Font Font,
            float Offset,
            int Width,
            int Height,
            RectangleF[] CharacterRegions
        );

        #endregion
    }
}
