/*
 * Rasterises text with GDI+ into a bitmap, swaps it to RGBA and uploads it as an XNA texture,
 * returning the bitmap size and one bounding box per character. RenderText and MeasureText both
 * hold a static lock, create a screen Graphics and a StringFormat, and run CalculateForRender.
 * That step DPI-scales the font size, picks a font, measures the string and sizes the bitmap from
 * bounds and padding. Rendering then paints the background, optional border, shadow passes and
 * text, while measuring widens the result for trailing spaces. Fonts come from a cache keyed by
 * face, size and style, preferring families registered through AddFont, and any exception in
 * either public path is printed and yields null.
 */
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace GeckoEngine.Graphics.Text.Native;

using Graphics = System.Drawing.Graphics;
using Rectangle = System.Drawing.Rectangle;

public class GdiTextRenderer : ITextRenderer
{
	private readonly GraphicsDevice _graphicsDevice;
	private readonly List<FontCollectionItem> _fontCollection = [];
	private readonly Dictionary<string, Font> _fontCache = [];
	/// <summary>
	/// The list holds the handles so each font byte array stays pinned at a fixed address after
	/// AddFont returns.
	/// </summary>
	private readonly List<GCHandle> _pinnedFontData = [];
	/// <summary>
	/// The lock is static, so calls from all instances are serialised, which also covers the shared
	/// static _dpiRatio.
	/// </summary>
	private static readonly object _renderLock = new();
	private static readonly System.Drawing.Brush _shadowBrush = new SolidBrush(System.Drawing.Color.FromArgb(100, 0, 0, 0));
	private static readonly System.Drawing.Brush _greyBrush = new SolidBrush(System.Drawing.Color.FromArgb(160, 20, 20, 20));

	/// <summary>
	/// Zero means the ratio has not been computed yet; it is set from the first Graphics seen and
	/// then kept for the life of the process.
	/// </summary>
	private static float _dpiRatio;

	public bool IsImmediate => false;

	public GdiTextRenderer(GraphicsDevice graphicsDevice)
	{
		_graphicsDevice = graphicsDevice;
	}

	/// <summary>
	/// Subclasses can override these rasterisation settings and can turn shadows off.
	/// </summary>
	protected virtual TextRenderingHint TextRenderingHint => TextRenderingHint.AntiAlias;
	protected virtual SmoothingMode SmoothingMode => SmoothingMode.HighQuality;
	protected virtual InterpolationMode InterpolationMode => InterpolationMode.HighQualityBicubic;
	protected virtual bool AllowShadows => true;

	/// <summary>
	/// Holds the results that measuring and rendering share: the chosen font, the shadow offset in
	/// pixels, the bitmap size, and one rectangle per character of the possibly replaced text.
	/// </summary>
	private record struct RenderCalculations(
		Font Font,
		float Offset,
		int Width,
		int Height,
		RectangleF[] CharacterRegions
	);

	public RenderedText? RenderText(
		FontFace font, string text, float fontSize, float scale,
		Vector2 originPosition, Vector2 position,
		Microsoft.Xna.Framework.Graphics.Color color,
		FontShadowType shadow, System.Drawing.FontStyle style, TextAlignment alignment, Microsoft.Xna.Framework.Graphics.Color background, Microsoft.Xna.Framework.Graphics.Color border,
		int borderWidth, Vector4 cornerBounds, Vector2 padding, Vector2 restrictBounds)
	{
		lock (_renderLock)
		{
			try
			{
				using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
				using StringFormat sf = new StringFormat();

				if (!AllowShadows)//some fonts look better off than on..
				{
					shadow = FontShadowType.None;
				}

				// text, fontSize and restrictBounds are passed by ref: empty text becomes a single
				// space, the size is DPI-scaled and the bounds are multiplied by scale, and
				// RenderTextInternal receives these adjusted values.
				RenderCalculations? calcs = CalculateForRender(graphics, sf, font, ref text, ref fontSize, scale, style, alignment, background, padding, ref restrictBounds);

				// Null here comes from a measurement that threw InvalidOperationException.
				if (!calcs.HasValue)
					return null;

				return RenderTextInternal(graphics, sf, calcs.Value, text, color, shadow, background, border, borderWidth, cornerBounds, padding, restrictBounds);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return null;
			}
		}
	}

	public MeasuredText? MeasureText(FontFace font, string text, float fontSize, float scale, System.Drawing.FontStyle style, TextAlignment alignment, Microsoft.Xna.Framework.Graphics.Color background, Vector2 padding, Vector2 restrictBounds)
	{
		lock (_renderLock)
		{
			try
			{
				using Graphics graphics = Graphics.FromHwnd(IntPtr.Zero);
				using StringFormat sf = new StringFormat();

				RenderCalculations? calcs = CalculateForRender(graphics, sf, font, ref text, ref fontSize, scale, style, alignment, background, padding, ref restrictBounds);

				if (!calcs.HasValue)
					return null;

				// ideally, we want to jump up from the middle measurement to the measurement bounds
				int beginSpaces = 0, endSpaces = 0;
				int i;

				// Counts leading spaces and leaves i one past the first non-space character, so
				// the trailing scan stops before it; for "  ab " this gives beginSpaces 2, i 3
				// and, below, endSpaces 1.
				for (i = 0; i < text.Length && text[i++] == ' '; beginSpaces++)
				{
				}

				for (int j = text.Length - 1; j >= i && text[j--] == ' '; endSpaces++)
				{
				}

				// For an all-space string, including the single space that replaces empty text,
				// the leading run is counted as trailing so the spaces still add width.
				if (beginSpaces == text.Length)
				{
					endSpaces += beginSpaces;
				}

				// range spaces measurements return 0 width, so calculate these manually with space width * 5.145f at font size 12
				float calculatedWidth = calcs.Value.Width + endSpaces * 5.145f * fontSize * scale / 12f;
				Vector2 measurements = new(calculatedWidth, calcs.Value.Height);

				return new MeasuredText()
				{
					Measurements = measurements,
					CharacterRegions = calcs.Value.CharacterRegions
				};
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				return null;
			}
		}
	}

	private RenderCalculations? CalculateForRender(Graphics graphics, StringFormat sf,
		FontFace font, ref string text, ref float fontSize, float scale,
		System.Drawing.FontStyle style, TextAlignment alignment, Microsoft.Xna.Framework.Graphics.Color background,
		Vector2 padding, ref Vector2 restrictBounds)
	{
		if (_dpiRatio == 0)
		{
			// At 144 DPI the ratio is 0.667, so a requested size of 12 becomes 8.
			_dpiRatio = 96f / graphics.DpiX; // BRO WHY ARE YOU EVEN DECLARED ON GRAPHICS LIKE BRO HOW DID IT NOT ALWAYS BE 96
		}

		fontSize *= _dpiRatio;

		graphics.TextRenderingHint = TextRenderingHint;


		// LeftFixed shares Near with Left, and any other value keeps the StringFormat's current
		// alignment.
		sf.Alignment = alignment switch
		{
			TextAlignment.Left or TextAlignment.LeftFixed => StringAlignment.Near,
			TextAlignment.Centre => StringAlignment.Center,
			TextAlignment.Right => StringAlignment.Far,
			_ => sf.Alignment//use the default
		};

		// The font is created at fontSize × scale, so scaled text is rasterised at its final size
		// instead of being stretched afterwards.
		Font f = GetFont(ZallevanFont.GetFontFace(font), fontSize * scale, style);
		SizeF measurements; // this NEVER includes the offset amount, since this created problems

		int width;
		int height;
		float offset;

		if (scale != 1)// we need to lie about rendering size and adjust it to get better quality text
		{
			// The bounds are scaled so they match the enlarged font.
			restrictBounds *= scale;
		}
		try
		{
			if (text.Length == 0)// does this fix double-rendering? we will find out soon!!!! i DID NOT KNOW THIS WAS MY PROBLEM!!!!
			{
				text = " "; // measure a spacebar? something weird happens when strings are empty and some aren't..
			}
			// With bounds, the text is measured wrapped inside that box; without them, it is
			// measured as unconstrained text.
			measurements = restrictBounds != Vector2.Zero
				? graphics.MeasureString(text, f, new SizeF(restrictBounds.X, restrictBounds.Y), sf)
				: graphics.MeasureString(text, f);
		}
		catch (InvalidOperationException) // should be occuring only if font is an invalid size (too large)
		{
			return null; // not completely sure what the best solution is here
		}
		//only need to care about the height if not auto-sizing, which makes it impossible to lie about actual height, which messes up the bounds

		width = (int)(measurements.Width + 1);
		height = (int)(measurements.Height + 1);

		// Non-zero bounds fix the bitmap size: height whenever Y is set, width only for non-Left
		// alignment or a visible background, so left-aligned transparent text keeps its measured
		// width.
		if (restrictBounds.Y != 0)
		{
			height = (int)restrictBounds.Y;
		}
		if (restrictBounds.X != 0)
		{
            if (alignment != TextAlignment.Left || background.A > 0)
            {
                width = (int)restrictBounds.X;
            }
        }

		// Padding enlarges the bitmap only for unbounded text; bounded text takes its padding from
		// inside the bounds, since drawing and region measurement subtract twice the padding.
		if (padding != Vector2.Zero && restrictBounds == Vector2.Zero)
		{
			width += (int)(padding.X * 2);
			height += (int)(padding.Y * 2);
		}

		// Size 7 gives 0.5, size 10.5 gives 0.75, and size 28 or more gives 1.
		offset = Math.Max(0.5f, Math.Min(1, fontSize * scale / 14f)); // 1 pixel at font size 14 at scale 1 while no lesser than half a pixel

		RectangleF[] rangeRectangles = DetermineCharacterRegions(text, f, graphics, sf, padding, restrictBounds);

		return new RenderCalculations(f, offset, width, height, rangeRectangles);
	}

	/// <summary>
	/// Adds a embedded font to the font collection.
	/// </summary>
	/// <param name="fontData">The BLOB to load.</param>
	public void AddFont(byte[] fontData, System.Drawing.FontStyle style)
	{
		PrivateFontCollection privateFontCollection = new PrivateFontCollection();

		try
		{
			// Empty data registers nothing, so the family check below returns early.
			if (fontData.Length > 0)
			{
				unsafe
				{
					// Pinning keeps the array from moving while the collection holds a raw pointer
					// into it.
					GCHandle pinnedArray = GCHandle.Alloc(fontData, GCHandleType.Pinned);
					nint pointer = pinnedArray.AddrOfPinnedObject();

					// We HAVE to do this to register the font to the system (Weird .NET Quirk!)
					privateFontCollection.AddMemoryFont(pointer, fontData.Length);

					_pinnedFontData.Add(pinnedArray);
				}
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine($"failed to load font: {ex}");
		}

		// A failed or empty load leaves no families, and nothing is recorded.
		if (privateFontCollection.Families.Length == 0)
		{
			return;
		}

		// Only the first family is recorded, tagged with the caller's style for LoadFont's
		// matching.
		var item = new FontCollectionItem()
		{
			Family = privateFontCollection.Families[0],
			Style = style,
		};
		_fontCollection.Add(item);
	}

	private Font GetFont(string fontFace, float size, System.Drawing.FontStyle fs)
	{
		// A bold 12.5 face becomes "Name|12.5|1", so each size and style pair gets its own Font
		// object.
		string key = fontFace + "|" + size + "|" + (int)fs;
		if (_fontCache.TryGetValue(key, out Font? font))
			return font;

		//hack until we have embedded fonts working.
		var gdiFont = LoadFont(fontFace, fs);
		// A registered family takes priority; otherwise GDI+ resolves the name itself.
		font = gdiFont is not null ? new(gdiFont, size, fs) : new(fontFace, size, fs);
		// Cached fonts stay alive until ClearCache disposes them.
		return _fontCache[key] = font;
	}

	private FontFamily? LoadFont(string fontFace, System.Drawing.FontStyle style)
	{
		FontFamily? family = null;
		System.Drawing.FontStyle curStyle = 0;

		//if we only care about style (bold, italic..), we could just
		//do new Font(family, size...) but since we deal with dynamic styling
		//we need to load a family after the name check..
		foreach (var item in _fontCollection)
		{
			// Only families whose name matches exactly are candidates; the first match is taken
			// even if its style shares no bits with the request.
			if (item.Family.Name != fontFace)
				continue;

			//get the "best" style
			if (family == null || (item.Style & style) > curStyle)
			{
				// A candidate replaces the current one when its overlap with the request is
				// numerically larger, so for a Bold|Italic request an Italic (2) entry beats a
				// Bold (1) entry.
				family = item.Family;
				curStyle = item.Style & style;
			}
		}

		return family;
	}

	public void ClearCache()
	{
		foreach (Font f in _fontCache.Values)
			f.Dispose();
		_fontCache.Clear();
	}

	/// <summary>
	/// The body is unsafe because the bitmap bytes are swapped through a raw pointer before upload.
	/// </summary>
	private unsafe RenderedText? RenderTextInternal(Graphics graphics, StringFormat sf, RenderCalculations calc, string text,
		Microsoft.Xna.Framework.Graphics.Color color, FontShadowType shadow, Microsoft.Xna.Framework.Graphics.Color background, Microsoft.Xna.Framework.Graphics.Color border, int borderWidth, Vector4 cornerBounds,
		Vector2 padding, Vector2 restrictBounds)
	{
		using var bitmap = new Bitmap(calc.Width, calc.Height, PixelFormat.Format32bppArgb);
		using Graphics targetGraphics = Graphics.FromImage(bitmap);

		// When you have a far different aspect ratio, anti aliasing ends up taking a lot of processing time
		// this fixes that.
		targetGraphics.TextRenderingHint = graphics.TextRenderingHint;

		targetGraphics.SmoothingMode = SmoothingMode;
		targetGraphics.InterpolationMode = InterpolationMode;

		// Rounded corners are used when any corner value is set; otherwise the whole bitmap is
		// cleared to the background colour.
		if (background.A > 0)
		{
			if (cornerBounds != Vector4.Zero)
			{
				using var backgroundBrush = new SolidBrush(ColourHelper.Convert(background));
				FillRoundedRectangle(targetGraphics, new Rectangle(0, 0, calc.Width, calc.Height), backgroundBrush, cornerBounds);

				if(borderWidth > 0)
				{
					using var borderPen = new Pen(ColourHelper.Convert(border), borderWidth);
					// The border rectangle is shortened by half the pen width, rounded up, so a
					// width of 3 trims 2 pixels from the right and bottom.
					DrawRoundedRectangle(targetGraphics, new Rectangle(0, 0, calc.Width - (int)Math.Ceiling(borderWidth / 2f), calc.Height - (int)Math.Ceiling(borderWidth / 2f)), borderPen, cornerBounds);
				}
				
			}
			else
			{
				targetGraphics.Clear(ColourHelper.Convert(background));
				
				if(borderWidth > 0)
				{
					using var borderPen = new Pen(ColourHelper.Convert(border), borderWidth);
					// The rectangle is inset by half the pen width so the stroke stays inside the
					// bitmap; width 4 draws at (2,2) with size W-4 × H-4.
					targetGraphics.DrawRectangle(borderPen, new Rectangle(borderWidth / 2, borderWidth / 2, calc.Width - borderWidth, calc.Height - borderWidth));
				}
			}
		}
        else
        {
            // Without a background, the bitmap is filled with the text's own RGB at alpha 1, so
            // anti-aliased edges blend toward that colour.
            targetGraphics.Clear(System.Drawing.Color.FromArgb(1, color.R, color.G, color.B));
        }

        using (Brush b = new SolidBrush(ColourHelper.Convert(color)))
        {

            if (restrictBounds != Vector2.Zero)
            {
                // The bounds lose the padding on both sides so the layout box, which starts at the
                // padding, still fits the bitmap.
                restrictBounds.X -= padding.X * 2;
                restrictBounds.Y -= padding.Y * 2;

                // A Normal shadow draws two copies shifted down and to each side; a Border shadow
                // draws four diagonal copies as an outline, and the real text is drawn on top
                // afterwards.
                switch (shadow)
                {
                    case FontShadowType.Normal:
                        targetGraphics.DrawString(text, calc.Font, _shadowBrush, new RectangleF(padding.X - calc.Offset, calc.Offset + padding.Y, restrictBounds.X, restrictBounds.Y), sf);
                        targetGraphics.DrawString(text, calc.Font, _shadowBrush, new RectangleF(padding.X + calc.Offset, calc.Offset + padding.Y, restrictBounds.X, restrictBounds.Y), sf);
                        break;

                    case FontShadowType.Border:
                        var brush = _greyBrush;
                        // A border-coloured brush is made only when there is no background, a
                        // 1-pixel border and a visible border colour; it is disposed after use,
                        // while the static grey brush is kept.
                        if (background.A == 0 && borderWidth == 1 && border.A > 0)
                        {
                            brush = new SolidBrush(ColourHelper.Convert(border));
                        }


                        targetGraphics.DrawString(text, calc.Font, brush, new RectangleF(padding.X + calc.Offset, padding.Y + calc.Offset, restrictBounds.X, restrictBounds.Y), sf);
                        targetGraphics.DrawString(text, calc.Font, brush, new RectangleF(padding.X + calc.Offset, padding.Y - calc.Offset, restrictBounds.X, restrictBounds.Y), sf);
                        targetGraphics.DrawString(text, calc.Font, brush, new RectangleF(padding.X - calc.Offset, padding.Y + calc.Offset, restrictBounds.X, restrictBounds.Y), sf);
                        targetGraphics.DrawString(text, calc.Font, brush, new RectangleF(padding.X - calc.Offset, padding.Y - calc.Offset, restrictBounds.X, restrictBounds.Y), sf);
                        if (brush != _greyBrush)
                        {
                            brush.Dispose();
                        }
                        break;
                }

                targetGraphics.DrawString(text, calc.Font, b, new RectangleF(padding.X, padding.Y, restrictBounds.X, restrictBounds.Y), sf);
            }
            else
            {
                // The unbounded path draws at a point without the StringFormat, which is why
                // region measurement forces Near alignment in this case.
                switch (shadow)
                {
                    case FontShadowType.Normal:
                        targetGraphics.DrawString(text, calc.Font, _shadowBrush, padding.X - calc.Offset, padding.Y + calc.Offset);
                        targetGraphics.DrawString(text, calc.Font, _shadowBrush, padding.X + calc.Offset, padding.Y + calc.Offset);
                        break;

                    case FontShadowType.Border:
                        var brush = _greyBrush;
                        if (background.A == 0 && borderWidth == 1 && border.A > 0)
                        {
                            brush = new SolidBrush(ColourHelper.Convert(border));
                        }

                        targetGraphics.DrawString(text, calc.Font, brush, padding.X + calc.Offset, padding.Y + calc.Offset);
                        targetGraphics.DrawString(text, calc.Font, brush, padding.X - calc.Offset, padding.Y + calc.Offset);
                        targetGraphics.DrawString(text, calc.Font, brush, padding.X + calc.Offset, padding.Y - calc.Offset);
                        targetGraphics.DrawString(text, calc.Font, brush, padding.X - calc.Offset, padding.Y - calc.Offset);
                        if (brush != _greyBrush)
                        {
                            brush.Dispose();
                        }
                        break;
                }

                targetGraphics.DrawString(text, calc.Font, b, padding.X, padding.Y);
            }
        }

        BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly,
            bitmap.PixelFormat);
        // Because DirectX/OpenGL likes RGBA format as opposed to GDI's BGRA, we have to swap the bytes around like this.
        int length = bitmap.Width * bitmap.Height * 4;
		// The length counts 4 bytes per pixel, matching the 32bpp rows, and the swap rewrites the
		// locked bitmap memory in place.
		byte* ptr = (byte*)data.Scan0;
        ColourHelper.BgraToRgba(ptr, length);

        var texture = new Texture2D(_graphicsDevice, bitmap.Width, bitmap.Height, false, SurfaceFormat.Color);

        // The upload reads Scan0 directly, so it must happen before UnlockBits.
        texture.SetDataPointerEXT(0, null, data.Scan0, length);
        bitmap.UnlockBits(data);

		return new RenderedText
		{
			Measurements = new Vector2(calc.Width, calc.Height),
			Texture = texture,
			CharacterRegions = calc.CharacterRegions
		};
	}

	private static RectangleF[] DetermineCharacterRegions(string text, Font f, Graphics graphics, StringFormat sf, Vector2 padding, Vector2 restrictBounds)
	{
		var rectangles = new RectangleF[text.Length];

		// Text of 70 characters takes 3 passes, covering characters 0–31, 32–63 and 64–69.
		int iterations = text.Length / 32 + 1; // measurable range limitations are 32 maximum

		if (restrictBounds == Vector2.Zero)
		{
			// This changes the StringFormat passed in by the caller, the same one
			// RenderTextInternal later uses for bounded drawing.
			sf.Alignment = StringAlignment.Near; // unrestricted text is drawn without a layout format
		}

		for (int i = 0; i < iterations; i++)
		{
			int startIndex = i * 32;
			int remainder = Math.Min(text.Length - startIndex, 32);
			CharacterRange[] ranges = new CharacterRange[remainder];

			for (int ri = 0; ri < remainder; ri++)
			{
				ranges[ri] = new CharacterRange(ri + startIndex, 1);
			}

			sf.SetMeasurableCharacterRanges(ranges);

			// The layout box mirrors the drawing rectangle: it starts at the padding and is
			// infinite along an unbounded axis, otherwise the bound minus twice the padding.
			Region[] regions = graphics.MeasureCharacterRanges(text, f, new RectangleF(padding.X, padding.Y, restrictBounds.X == 0 ? float.PositiveInfinity : restrictBounds.X - padding.X * 2, restrictBounds.Y == 0 ? float.PositiveInfinity : restrictBounds.Y - padding.Y * 2), sf);
			for (int ri = 0; ri < remainder; ri++)
			{
				Region r = regions[ri];
				// Each region is reduced to its bounds in bitmap coordinates and disposed right
				// away.
				rectangles[ri + startIndex] = r.GetBounds(graphics);
				r.Dispose();
			}
		}

		return rectangles;
	}

	private static void FillRoundedRectangle(
		Graphics graphics,
		Rectangle rectangle,
		Brush brush,
		Vector4 corners)
	{
		using var path = RoundedPath(rectangle, corners);
		graphics.FillPath(brush, path);
	}

	private static void DrawRoundedRectangle(
		Graphics graphics,
		Rectangle rectangle,
		Pen pen,
		Vector4 corners)
	{
		using var path = RoundedPath(rectangle, corners);
		graphics.DrawPath(pen, path);
	}

	/// <summary>
	/// Builds a clockwise outline where W, X, Y and Z are the radii of the top-right, bottom-right,
	/// bottom-left and top-left corners. Each edge is shortened by the diameter taken from its
	/// nearby corner, and consecutive segments are joined automatically.
	/// </summary>
	private static GraphicsPath RoundedPath(Rectangle r, Vector4 corners)
	{
		GraphicsPath path = new GraphicsPath();
		// A radius of 5 gives diameter 10, so the top edge runs from Left+10 to Right-10 and the
		// arc fills a 10×10 box.
		int diameter = (int)(corners.W * 2f);

		// Top edge
		path.AddLine(r.Left + diameter, r.Top, r.Right - diameter, r.Top);
		if (diameter > 0)
		{
			path.AddArc(Rectangle.FromLTRB(r.Right - diameter, r.Top, r.Right, r.Top + diameter), 270, 90); // Top-right corner
		}
		diameter = (int)(corners.X * 2f);
		path.AddLine(r.Right, r.Top + diameter, r.Right, r.Bottom - diameter); // Right edge

		if (diameter > 0)
		{
			path.AddArc( // Bottom-right corner
				Rectangle.FromLTRB(r.Right - diameter, r.Bottom - diameter, r.Right, r.Bottom),
				0, 90);
		}
		diameter = (int)(corners.Y * 2f);

		// Bottom edge
		path.AddLine(r.Right - diameter, r.Bottom, r.Left + diameter, r.Bottom);
		if (diameter > 0)
		{
			path.AddArc( // Bottom-left corner
				Rectangle.FromLTRB(r.Left, r.Bottom - diameter, r.Left + diameter, r.Bottom),
				90, 90);
		}
		diameter = (int)(corners.Z * 2f);

		// Left edge
		path.AddLine(r.Left, r.Bottom - diameter, r.Left, r.Top + diameter);
		if (diameter > 0)
		{
			path.AddArc(// Top-left corner
				Rectangle.FromLTRB(r.Left, r.Top, r.Left + diameter, r.Top + diameter),
				180, 90);
		}

		// Closing the figure joins the top-left arc back to the start of the top edge.
		path.CloseFigure();
		return path;
	}
}
