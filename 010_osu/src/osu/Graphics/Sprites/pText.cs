/*
 * A sprite showing text. The text is rendered to a texture through the TextManager at the window's
 * resolution (so it stays sharp when the 640x480 field is scaled up) and drawn like any sprite; it
 * is rendered again when the text or its look changes, or the window height does. The sprite's
 * colour tints the rendered text, which is drawn in TextColour.
 */
using System;
using System.Drawing;
using Microsoft.Xna.Framework;
using osu.Graphics.Renderers;
using Zallevan.Engine.Graphics.Font;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using ZallevanFontFace = Zallevan.Engine.Graphics.Font.FontFace;

namespace osu.Graphics.Sprites
{
    public partial class pText : pSprite
    {
        internal static string DefaultFontFace = ZallevanFont.GetFontFace(ZallevanFontFace.TahomaRegular);

        /// <summary>
        /// The window height the current texture was rendered for.
        /// </summary>
        internal int renderingResolution;

        private string fontFace = DefaultFontFace;
        private float textSize;
        private Vector2 textBounds;
        private Color textColour = Color.White;
        private Color backgroundColour = Color.TransparentBlack;
        private Color borderColour = Color.TransparentBlack;
        private int borderWidth;
        private FontShadowType shadow;
        private bool textBold;
        private bool textUnderline;
        private bool textItalic;
        private TextAlignment textAlignment = TextAlignment.Left;
        private Vector4 cornerBounds;
        private Vector2 padding;

        internal pText(string text, float textSize, Vector2 startPosition, Vector2 bounds, float drawDepth, bool alwaysDraw, Color colour, bool shadow = true)
            : this(text, FieldTypes.Standard, OriginTypes.TopLeft, textSize, startPosition, bounds, drawDepth, alwaysDraw, colour, shadow)
        {
        }

        internal pText(string text, float textSize, Vector2 startPosition, float drawDepth, bool alwaysDraw, Color colour)
            : this(text, textSize, startPosition, Vector2.Zero, drawDepth, alwaysDraw, colour)
        {
        }

        internal pText(string text, FieldTypes field, OriginTypes origin, float textSize, Vector2 startPosition, Vector2 bounds, float drawDepth, bool alwaysDraw, Color colour, bool shadow = true)
            : base((pTexture)null, field, origin, ClockTypes.Game, startPosition, drawDepth, alwaysDraw, colour)
        {
            Text = text;
            TextSize = textSize;
            TextBounds = bounds;
            TextShadow = shadow;
            TextChanged = true;
        }

        private void set<T>(ref T field, T value)
        {
            if (Equals(field, value))
                return;
            field = value;
            TextChanged = true;
        }

        internal string FontFace { get => fontFace; set => set(ref fontFace, value); }
        internal float TextSize { get => textSize; set => set(ref textSize, value); }

        /// <summary>
        /// The box the text is laid out in (wrapping at its width), in field units; zero for none.
        /// </summary>
        internal Vector2 TextBounds { get => textBounds; set => set(ref textBounds, value); }

        internal Color TextColour { get => textColour; set => set(ref textColour, value); }
        internal Color BackgroundColour { get => backgroundColour; set => set(ref backgroundColour, value); }
        internal Color BorderColour { get => borderColour; set => set(ref borderColour, value); }
        internal int BorderWidth { get => borderWidth; set => set(ref borderWidth, value); }
        internal FontShadowType Shadow { get => shadow; set => set(ref shadow, value); }
        internal bool TextBold { get => textBold; set => set(ref textBold, value); }
        internal bool TextUnderline { get => textUnderline; set => set(ref textUnderline, value); }
        internal bool TextItalic { get => textItalic; set => set(ref textItalic, value); }
        internal TextAlignment TextAlignment { get => textAlignment; set => set(ref textAlignment, value); }
        internal Vector4 CornerBounds { get => cornerBounds; set => set(ref cornerBounds, value); }
        internal Vector2 Padding { get => padding; set => set(ref padding, value); }

        internal bool TextShadow
        {
            get => Shadow == FontShadowType.Normal;
            set => Shadow = value ? FontShadowType.Normal : FontShadowType.None;
        }

        internal bool TextBorder
        {
            get => Shadow == FontShadowType.Border;
            set => Shadow = value ? FontShadowType.Border : FontShadowType.None;
        }

        internal override string Text
        {
            get => base.Text;
            set => base.Text = value;
        }

        /// <summary>
        /// Renders the text to a new texture (disposing the old one) and measures it; null when there
        /// is nothing to show.
        /// </summary>
        internal virtual pTexture refreshTexture()
        {
            if (localTexture != null && !localTexture.IsDisposed)
                localTexture.Dispose();
            localTexture = null;

            TextChanged = false;
            renderingResolution = GameBase.WindowHeight;

            if (string.IsNullOrEmpty(Text) && TextBounds == Vector2.Zero)
            {
                lastMeasure = Vector2.Zero;
                return null;
            }

            float ratio = GameBase.WindowRatio;
            FontStyle style = (TextBold ? FontStyle.Bold : 0) | (TextItalic ? FontStyle.Italic : 0) | (TextUnderline ? FontStyle.Underline : 0);

            TextTexture rendered = TextManager.Render(toFontFace(FontFace), Text ?? string.Empty, TextSize * ratio, Vector2.Zero, Vector2.Zero, TextColour, Shadow,
                style, TextAlignment, BackgroundColour, BorderColour, BorderWidth, CornerBounds * ratio, Padding * ratio, TextBounds * ratio);

            if (rendered == null)
            {
                lastMeasure = Vector2.Zero;
                return null;
            }

            localTexture = rendered.Texture;
            if (localTexture != null)
                localTexture.DpiScale = ratio;
            lastMeasure = rendered.Measurements / ratio;
            return localTexture;
        }

        /// <summary>
        /// The renderer's face whose family is the given name; Tahoma for any other name.
        /// </summary>
        internal static ZallevanFontFace toFontFace(string name)
        {
            foreach (ZallevanFontFace face in Enum.GetValues(typeof(ZallevanFontFace)))
                if (ZallevanFont.GetFontFace(face) == name)
                    return face;
            return ZallevanFontFace.TahomaRegular;
        }

        /// <summary>
        /// Renders again when needed; a texture rendered by a direct refreshTexture call is taken up too.
        /// </summary>
        private void refreshIfChanged()
        {
            if (TextChanged || renderingResolution != GameBase.WindowHeight)
            {
                Texture = refreshTexture();
                OnRefreshTexture?.Invoke(this, EventArgs.Empty);
            }
            else if (Texture != localTexture)
                Texture = localTexture;
        }

        /// <summary>
        /// The size of the text in field units (window pixels with useWindowRatio).
        /// </summary>
        internal override Vector2 MeasureText(bool useWindowRatio = false)
        {
            refreshIfChanged();
            return lastMeasure * (useWindowRatio ? GameBase.WindowRatio : 1);
        }

        public override UpdateResult Update()
        {
            refreshIfChanged();
            return base.Update();
        }

        internal override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            TextChanged = true;
        }
    }
}
