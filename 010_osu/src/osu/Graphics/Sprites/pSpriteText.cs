/*
 * Text drawn from a skin font of one image per character (score-0 ... score-9, score-dot, ...),
 * laid out left to right with the font's overlap and pinned by the sprite's origin.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Graphics.OpenGl;
using osu.Graphics.Skinning;

namespace osu.Graphics.Sprites
{
    internal class pSpriteText : pSprite
    {
        internal string TextFont;
        internal int SpacingOverlap;

        private readonly List<pTexture> renderTextures = new List<pTexture>();
        private readonly List<int> renderX = new List<int>();

        internal pSpriteText(string text, string fontname, int spacingOverlap, FieldTypes fieldType, OriginTypes originType, ClockTypes clockType, Vector2 startPosition, float drawDepth, bool alwaysDraw, Color colour)
            : base(null, fieldType, originType, clockType, startPosition, drawDepth, alwaysDraw, colour)
        {
            TextFont = fontname;
            SpacingOverlap = spacingOverlap;
            Type = SpriteTypes.SpriteText;
            Text = text;
        }

        internal override Vector2 MeasureText(bool useWindowRatio = false)
        {
            if (TextChanged)
                refreshLayout();
            return lastMeasure * (useWindowRatio ? GameBase.WindowRatio : 1);
        }

        private static string characterName(char c)
        {
            switch (c)
            {
                case ',': return "comma";
                case '.': return "dot";
                case '%': return "percent";
                case 'x': return "x";
                default: return c.ToString();
            }
        }

        private void refreshLayout()
        {
            TextChanged = false;
            renderTextures.Clear();
            renderX.Clear();

            int x = 0;
            int height = 0;
            foreach (char c in Text ?? string.Empty)
            {
                pTexture t = SkinManager.Load(TextFont + "-" + characterName(c));
                if (t == null)
                    continue;
                if (renderTextures.Count > 0)
                    x -= SpacingOverlap;
                renderTextures.Add(t);
                renderX.Add(x);
                x += t.Width;
                height = Math.Max(height, t.Height);
            }

            // The first character's image stands as the sprite's texture: with none the sprite is not visible.
            Texture = renderTextures.Count > 0 ? renderTextures[0] : null;
            lastMeasure = new Vector2(x, height);
            DrawWidth = x;
            DrawHeight = height;
            UpdateTextureAlignment();
        }

        public override UpdateResult Update()
        {
            if (TextChanged)
                refreshLayout();
            return base.Update();
        }

        public override bool Draw()
        {
            if (TextChanged)
                refreshLayout();

            if (Bypass || CurrentAlpha <= 0 || renderTextures.Count == 0)
                return false;

            SpriteManager manager = SpriteManager.Current;
            float alpha = CurrentAlpha * (manager?.Alpha ?? 1);
            if (alpha <= 0)
                return false;

            Vector2 position = FieldToWindow(CurrentPosition - ViewOffsetIn(manager), manager?.WidescreenAware ?? false);
            Vector2 scale = DrawScale;
            GlControl.Texturing = true;
            if (Additive || (manager?.Additive ?? false))
                GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
            else
                GlControl.SetBlend(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            Color c = CurrentColour;
            Color drawColour = new Color(c.R, c.G, c.B, (byte)Math.Round(MathHelper.Clamp(alpha, 0, 1) * 255));

            for (int i = 0; i < renderTextures.Count; i++)
            {
                pTexture t = renderTextures[i];
                Vector2 origin = OriginPosition - new Vector2(renderX[i], 0);
                t.TextureGl.Draw(position, origin, drawColour, scale, CurrentRotation, new Rectangle(0, 0, t.Width, t.Height), SpriteEffect);
            }
            return true;
        }
    }
}
