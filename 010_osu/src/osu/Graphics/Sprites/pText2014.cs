/*
 * Defines two text sprites that render their string to a texture through NativeText, and they
 * differ only in default font face. refreshTexture throws away the previous texture and scales
 * size, bounds, corners and padding from a 768-pixel reference height to the window. It builds the
 * new texture, recording lastMeasure as it goes. When aggressive cleanup is on, it marks the
 * texture for access tracking before updating the sprite's size and alignment.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Configuration;
using osu.Constants;
using osu.Graphics.Renderers;

namespace osu.Graphics.Sprites
{
    internal class pText2014 : pText
    {
        internal pText2014(string text, float textSize, Vector2 startPosition, Vector2 bounds, float drawDepth, bool alwaysDraw, Color colour, bool shadow)
            : base(text, textSize, startPosition, bounds, drawDepth, alwaysDraw, colour, shadow)
        {
            // The configured override keeps the default font face; otherwise the newer font face
            // constant is used.
            FontFace = ConfigManager.sOverrideSelectedFont ? DefaultFontFace : General.FONT_FACE_NEW_DEFAULT;
        }

        /// <summary>
        /// Uses zero bounds and no shadow.
        /// </summary>
        internal pText2014(string text, float textSize, Vector2 startPosition, float drawDepth, bool alwaysDraw, Color colour)
            :
            this(text, textSize, startPosition, Vector2.Zero, drawDepth, alwaysDraw, colour, false)
        {
        }

        /// <summary>
        /// checkCacheUpdate notes that a live texture was replaced. DynamicSpriteCache.Load is then
        /// called only when there was none to replace.
        /// </summary>
        internal override pTexture refreshTexture()
        {
            bool checkCacheUpdate = false;

            if (localTexture != null && !localTexture.IsDisposed)
            {
                localTexture.Dispose();
                localTexture = null;
                checkCacheUpdate = true;
            }

            TextChanged = false;

            // Null or empty text with zero bound width makes no texture, and the measure becomes
            // the bounds themselves.
            if (string.IsNullOrEmpty(Text) && TextBounds.X == 0)
            {
                lastMeasure = TextBounds;
                return null;
            }

            renderingResolution = GameBase.WindowHeight;

            // Example: with TextRenderSpecific set, WindowHeight 1080 and TextSize 12, drawSize is
            // 12 × 1080 / 768 = 16.875. When it is not set, drawSize equals TextSize.
            float drawSize = (TextRenderSpecific ? GameBase.WindowHeight / 768.0f : 1) * TextSize;

            Vector2 drawBounds = (TextRenderSpecific ? GameBase.WindowRatio : 1) * TextBounds;


            //scales corner bounds to render resolution
            Vector4 drawCornerBounds = CornerBounds;
            // Corner bounds scale only with TextRenderSpecific, but nonzero padding scales to the
            // window height either way.
            Vector2 drawPadding = Padding;

            if (drawCornerBounds != Vector4.Zero && TextRenderSpecific)
                drawCornerBounds = drawCornerBounds * (GameBase.WindowHeight / 768f);

            //Scales padding to render resolution
            if (Padding != Vector2.Zero)
                drawPadding = drawPadding * (GameBase.WindowHeight / 768.0f);

            localTexture = NativeText.CreateTextForDropdown(Text, drawSize, drawBounds, TextColour, Shadow, TextBold, TextUnderline, TextAlignment, TextAa, out lastMeasure, BackgroundColour, BorderColour, BorderWidth, false, FontFace, drawCornerBounds, drawPadding);

            // With aggressive cleanup, the new texture has TrackAccessTime set, and a first render
            // hands the sprite to DynamicSpriteCache.Load.
            if (aggressiveCleanup)
            {
                if (localTexture != null)
                    localTexture.TrackAccessTime = true;

                if (!checkCacheUpdate)
                    DynamicSpriteCache.Load(this, true);
            }

            // Size and alignment are updated after the texture exists, so they follow its new
            // dimensions.
            UpdateTextureSize();
            UpdateTextureAlignment();

            return localTexture;
        }
    }

    /// <summary>
    /// Same as pText2014 except for the default font face.
    /// </summary>
    internal class pText2016 : pText
    {
        internal pText2016(string text, float textSize, Vector2 startPosition, Vector2 bounds, float drawDepth, bool alwaysDraw, Color colour, bool shadow) :
            base (text, textSize, startPosition, bounds, drawDepth, alwaysDraw, colour, shadow)
        {
            FontFace = ConfigManager.sOverrideSelectedFont ? DefaultFontFace : General.FONT_FACE_EXO_MEDIUM;
        }

        internal pText2016(string text, float textSize, Vector2 startPosition, float drawDepth, bool alwaysDraw, Color colour) :
            this(text, textSize, startPosition, Vector2.Zero, drawDepth, alwaysDraw, colour, false)
        {
        }

        /// <summary>
        /// Follows the same steps as pText2014.refreshTexture, and its branches and scaling behave
        /// the same way.
        /// </summary>
        internal override pTexture refreshTexture()
        {
            bool checkCacheUpdate = false;

            if (localTexture != null && !localTexture.IsDisposed)
            {
                localTexture.Dispose();
                localTexture = null;
                checkCacheUpdate = true;
            }

            TextChanged = false;

            if (string.IsNullOrEmpty(Text) && TextBounds.X == 0)
            {
                lastMeasure = TextBounds;
                return null;
            }

            renderingResolution = GameBase.WindowHeight;

            float drawSize = (TextRenderSpecific ? GameBase.WindowHeight / 768.0f : 1) * TextSize;

            Vector2 drawBounds = (TextRenderSpecific ? GameBase.WindowRatio : 1) * TextBounds;


            //scales corner bounds to render resolution
            Vector4 drawCornerBounds = CornerBounds;
            Vector2 drawPadding = Padding;

            if (drawCornerBounds != Vector4.Zero && TextRenderSpecific)
                drawCornerBounds = drawCornerBounds * (GameBase.WindowHeight / 768f);

            //Scales padding to render resolution
            if (Padding != Vector2.Zero)
                drawPadding = drawPadding * (GameBase.WindowHeight / 768.0f);

            localTexture = NativeText.CreateTextForDropdown(Text, drawSize, drawBounds, TextColour, Shadow, TextBold, TextUnderline, TextAlignment, TextAa, out lastMeasure, BackgroundColour, BorderColour, BorderWidth, false, FontFace, drawCornerBounds, drawPadding);

            if (aggressiveCleanup)
            {
                if (localTexture != null)
                    localTexture.TrackAccessTime = true;

                if (!checkCacheUpdate)
                    DynamicSpriteCache.Load(this, true);
            }

            UpdateTextureSize();
            UpdateTextureAlignment();

            return localTexture;
        }
    }
}
