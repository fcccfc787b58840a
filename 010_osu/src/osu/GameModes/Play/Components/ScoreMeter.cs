/*
 * Base for an on-screen timing meter: its sprites start invisible, derived types build them in
 * Initialize and react to hits in AddMeter, Show makes them visible, and Update fades them out.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using OpenTK.Input;
using osu.Graphics.Renderers;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Scoring;
using osu.GameplayElements;
using osu.Graphics.Sprites;
using osu.Graphics;
using osu.Configuration;
using osu.GameplayElements.HitObjects;
using osu.GameModes.Play.Rulesets;
using osu.Framework;
using osu.Input;
using osu.Audio;
using Microsoft.Xna.Framework;


namespace osu.GameModes.Play.Components
{
    class ScoreMeter : GameComponent
    {
        protected HitObjectManager hitObjectManager;
        protected SpriteManager spriteManager;
        protected int nextFadeTime;

        protected Color colour300 = new Color(50, 188, 231);
        protected Color colour100 = new Color(87, 227, 19);
        protected Color colour50 = new Color(218, 174, 70);
        
        internal ScoreMeter(Game game, HitObjectManager hitObjectManager)
            : base(game)
        {
            this.hitObjectManager = hitObjectManager;
            spriteManager = new SpriteManager(true);
            spriteManager.Alpha = 0;

            // Initialize runs before any derived constructor body, so overrides can't rely on
            // state set there.
            Initialize();
        }

        protected virtual float get_scale()
        {
            return (float)ConfigManager.sScoreMeterScale.Value;
        }

        internal void Dispose()
        {
            spriteManager.Dispose();
        }

        internal virtual void Initialize()
        {
        }

        internal virtual void AddMeter(IncreaseScoreType score)
        {
        }

        internal virtual void AddMeter(HitObject h, int? customDelta)
        {
        }

        internal void Draw()
        {
            spriteManager.Draw();
        }

        protected void Show()
        {
            spriteManager.Blackness = 0;
            spriteManager.Alpha = 1;
        }

        public override void Update()
        {
            // nextFadeTime starts at 0, so the meter keeps fading until it is moved forward.
            if (Player.IsSpinning || AudioEngine.Time > nextFadeTime || (Player.Instance.Status != PlayerStatus.Playing && Player.Instance.Status != PlayerStatus.Paused))
            {
                if (spriteManager.Alpha > 0)
                {
                    // Blackness uses the alpha before this step, so it stays 0 until alpha drops
                    // below about a quarter; e.g. alpha 0.2 at FrameRatio 1 gives 0.16.
                    spriteManager.Blackness = (float)Math.Max(0, 1 - 4 * spriteManager.Alpha - 0.04 * GameBase.FrameRatio);
                    // At FrameRatio 1 a full fade takes 25 updates.
                    spriteManager.Alpha = (float)Math.Max(0, spriteManager.Alpha - 0.04 * GameBase.FrameRatio);
                }
            }
        }
    }
}
