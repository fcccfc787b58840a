/*
 * Triangles rising slowly up the screen behind everything else, in shades of one colour.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    internal class TriangleVisualisation : IDisposable
    {
        private const int TRIANGLE_COUNT = 30;

        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly pSprite[] triangles = new pSprite[TRIANGLE_COUNT];
        private Color baseColour = new Color(210, 35, 50);

        internal TriangleVisualisation()
        {
            pTexture texture = SkinManager.Load(@"triangle") ?? GameBase.WhitePixel;
            for (int i = 0; i < TRIANGLE_COUNT; i++)
            {
                triangles[i] = new pSprite(texture, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                    new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), GameBase.random.Next(0, GameBase.WindowHeightScaled)), 0.05f, true, Color.White);
                triangles[i].CurrentAlpha = 0.3f;
                spriteManager.Add(triangles[i]);
            }
        }

        /// <summary>
        /// Deals the triangles new shades when the background changes (its pixels stay on the GPU, so the colour is fixed).
        /// </summary>
        internal void InitializeColours(pTexture background)
        {
            foreach (pSprite t in triangles)
            {
                float shade = 0.6f + (float)GameBase.random.NextDouble() * 0.4f;
                t.CurrentColour = new Color((byte)(baseColour.R * shade), (byte)(baseColour.G * shade), (byte)(baseColour.B * shade), 255);
                t.CurrentAlpha = 0.3f;
            }
        }

        internal void Update()
        {
            foreach (pSprite t in triangles)
            {
                t.CurrentPosition -= new Vector2(0, 0.02f * (float)GameBase.ElapsedMilliseconds);
                if (t.CurrentPosition.Y < -50)
                    t.CurrentPosition = new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), GameBase.WindowHeightScaled + 50);
            }
        }

        internal void Draw()
        {
            spriteManager.Draw();
        }

        public void Dispose()
        {
            spriteManager.Dispose();
        }
    }
}
