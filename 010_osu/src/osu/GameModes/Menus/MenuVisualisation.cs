/*
 * A ring of bars around a point that kick out on each beat of the music and fall back between beats;
 * epicness scales how far they reach.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Graphics.Sprites;

namespace osu.GameModes.Menus
{
    internal class MenuVisualisation : IDisposable
    {
        private const int BAR_COUNT = 64;

        internal Vector2 Position;
        internal float Radius = 150;
        internal float Alpha = 1;
        internal float epicness = 1;

        private readonly SpriteManager spriteManager = new SpriteManager(true);
        private readonly pSprite[] bars = new pSprite[BAR_COUNT];
        private readonly float[] amplitudes = new float[BAR_COUNT];

        internal MenuVisualisation()
        {
            for (int i = 0; i < BAR_COUNT; i++)
            {
                bars[i] = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.CentreLeft, ClockTypes.Game, Vector2.Zero, 0.4f, true, Color.White);
                bars[i].UseVectorScale = true;
                bars[i].Additive = true;
                spriteManager.Add(bars[i]);
            }
        }

        internal void SetColour(Color colour)
        {
            foreach (pSprite bar in bars)
                bar.CurrentColour = new Color(colour.R, colour.G, colour.B, 255);
        }

        internal void Update()
        {
            bool beat = AudioEngine.SyncNewBeat;
            float decay = (float)Math.Pow(0.99, GameBase.ElapsedMilliseconds);
            for (int i = 0; i < BAR_COUNT; i++)
            {
                amplitudes[i] *= decay;
                if (beat)
                    amplitudes[i] = Math.Max(amplitudes[i], (float)GameBase.random.NextDouble() * 40 * epicness);

                float angle = MathHelper.TwoPi * i / BAR_COUNT;
                pSprite bar = bars[i];
                bar.CurrentRotation = angle;
                bar.CurrentPosition = Position + new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * Radius;
                bar.VectorScale = new Vector2(amplitudes[i], 4);
                bar.CurrentAlpha = Alpha * 0.6f;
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
