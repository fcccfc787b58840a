/*
 * Holds the one active text renderer and the font scale, and turns renderer output into textures
 * and measurements for the rest of the game. A renderer is picked by type name from the
 * ITextRenderer types found in the interface's own assembly. Choosing one by name clears the old
 * renderer's cache and loads the embedded fonts into the new one. Render and Measure pass their
 * arguments, plus Scale, to whichever renderer is current.
 */
using Zallevan.Engine.Graphics;
using Zallevan.Engine.Graphics.Font;
using Zallevan.Engine.Graphics.Font.Renderers;
using Zallevan.Engine.Graphics.Font.Renderers.FontStash;
using Zallevan.Engine.Graphics.Font.Renderers.Native;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers.FontStash;
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace osu.Graphics.Renderers;

public static class TextManager
{
    public static readonly FrozenSet<Type> RendererTypes;
    public static ITextRenderer TextRenderer { get; private set; } = new NativeTextRenderer();
    /// <summary>
    /// Can only be set from outside; it is read privately when passed to RenderText and
    /// MeasureText.
    /// </summary>
    public static float Scale { private get; set; } = 1;

    static TextManager()
    {
        List<Type> types = new();
        // Only the assembly that defines ITextRenderer is scanned, and the interface itself passes
        // IsAssignableFrom, so it is removed next.
        types.AddRange(typeof(ITextRenderer).Assembly.GetTypes().Where(t => typeof(ITextRenderer).IsAssignableFrom(t)));
        types.Remove(typeof(ITextRenderer));
        RendererTypes = types.ToFrozenSet();
    }

    public static void SetTextRenderer(string rendererName)
    {
        // The outgoing renderer's cache is cleared before that renderer is replaced.
        ClearFontCache();

        if (string.IsNullOrEmpty(rendererName) || rendererName == "NativeText")
        {
            TextRenderer = new NativeTextRenderer();
            InitializeFonts();
            return;
        }

        Type type = RendererTypes.FirstOrDefault(t => t.Name == rendererName);

        // An unknown name leaves the current renderer in place but still reloads its fonts.
        if (type == null)
        {
            InitializeFonts();
            return;
        }

        SetTextRenderer(type);
    }

    public static void SetTextRenderer(Type rendererType)
    {
        // FontStash needs a FontStashRenderer passed in, while every other type must have a
        // parameterless constructor for Activator.
        if (rendererType == typeof(FontStashTextRenderer))
            TextRenderer = new FontStashTextRenderer(new FontStashRenderer());
        else
            TextRenderer = (ITextRenderer)Activator.CreateInstance(rendererType);

        // This overload does not clear the cache itself; only the string overload does.
        InitializeFonts();
    }

    public static void InitializeFonts()
    {
        addFont("FontAwesome");
        addFont("Aller");
        addFont("Aller_Lt");
        addFont("Aller_Bd", FontStyle.Bold);
    }

    public static void ClearFontCache()
    {
        TextRenderer.ClearCache();
    }

    private static void addFont(string fontFace, FontStyle style = FontStyle.Regular)
    {
        //Retrieve font file as a resource.
        if (mellerio.ResourceStore.ResourceManager.GetObject(fontFace) is not byte[] fontFileBytes)
            return;

        TextRenderer.AddFont(fontFileBytes, style);
    }

    internal static TextTexture Render(FontFace font, string text, float fontSize, Vector2 originPosition, Vector2 position, Color color,
        FontShadowType shadow, FontStyle style, TextAlignment alignment, Color background, Color border, int borderWidth,
        Vector4 cornerBounds, Vector2 padding, Vector2 restrictBounds)
    {
        RenderedText renderedText = TextRenderer.RenderText(font, text, fontSize, Scale, originPosition, position, color, shadow,
            style, alignment, background, border, borderWidth, cornerBounds, padding, restrictBounds);

        // A null result from the renderer gives no TextTexture at all.
        if (renderedText is null)
            return null;

        pTexture texture = null;

        // With no bitmap, the TextTexture still carries measurements and character regions, but
        // its Texture is null.
        if (renderedText.Bitmap != null)
        {
            texture = pTexture.FromImage(renderedText.Bitmap);
            texture.Disposable = true;
        }

        return new TextTexture
               {
                   Texture = texture,
                   Measurements = renderedText.Measurements,
                   CharacterRegions = renderedText.CharacterRegions
               };
    }

    internal static MeasuredText Measure(FontFace font, string text, float fontSize, FontStyle style, TextAlignment alignment,
        Color background, Vector2 padding, Vector2 restrictBounds)
    {
        // Returns null when no renderer is set.
        return TextRenderer?.MeasureText(font, text, fontSize, Scale, style, alignment, background,
            padding, restrictBounds);
    }
}
