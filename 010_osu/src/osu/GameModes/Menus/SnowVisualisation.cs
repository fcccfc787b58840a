/*
 * Snow falling over the whole screen: flakes drift down and sideways and come back in at the top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    internal class SnowVisualisation : IDisposable
    {
        private const int FLAKE_COUNT = 80;

        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly pSprite[] flakes = new pSprite[FLAKE_COUNT];
        private readonly Vector2[] speeds = new Vector2[FLAKE_COUNT];

        internal SnowVisualisation()
        {
            for (int i = 0; i < FLAKE_COUNT; i++)
            {
                flakes[i] = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                    new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), GameBase.random.Next(0, GameBase.WindowHeightScaled)), 0.9f, true, Color.White);
                flakes[i].CurrentScale = 2 + (float)GameBase.random.NextDouble() * 3;
                flakes[i].CurrentAlpha = 0.8f;
                speeds[i] = new Vector2((float)GameBase.random.NextDouble() * 0.02f - 0.01f, 0.02f + (float)GameBase.random.NextDouble() * 0.04f);
                spriteManager.Add(flakes[i]);
            }
        }

        internal void Update()
        {
            for (int i = 0; i < FLAKE_COUNT; i++)
            {
                pSprite flake = flakes[i];
                flake.CurrentPosition += speeds[i] * (float)GameBase.ElapsedMilliseconds;
                if (flake.CurrentPosition.Y > GameBase.WindowHeightScaled)
                    flake.CurrentPosition = new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled), -5);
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
