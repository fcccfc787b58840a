/*
 * A menu screen that offers two alternate play modes as clickable sprites, plus a back button.
 * Initialize builds all sprites into one SpriteManager and subscribes to key repeats, and Dispose
 * removes that subscription and frees the manager. Clicking a mode sprite, or pressing T, C or F,
 * sets Player.Mode, plays the menu-hit sample and switches to song selection. Escape or the back
 * sprite returns to the main menu. On each new beat, Update spawns ten "glow" sprites that drift
 * toward whichever mode sprite is hovered, and the hover handlers redirect glows that are already
 * visible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu.Input.Handlers;
using osu_common;
using osu.GameModes.Play;

namespace osu.GameModes.Menus
{
    public class Special : DrawableGameComponent
    {
        /// <summary>
        /// Holds every sprite on this screen, including click flashes and glows added later; Draw
        /// renders it and Dispose frees it.
        /// </summary>
        private SpriteManager spriteManager;
        /// <summary>
        /// Kept as fields so the hover handlers and Update can read each sprite's position and
        /// hover state.
        /// </summary>
        private pSprite taiko;
        private pSprite fruits;

        internal Special(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            // Removed again in Dispose; without that removal, key presses would still reach this
            // screen after it is gone.
            KeyboardHandler.OnKeyRepeat += GameBase_OnKeyRepeat;

            spriteManager = new SpriteManager(true);

            pAnimation back = new pAnimation(SkinManager.LoadAll(@"menu-back"), FieldTypes.Standard, OriginTypes.TopLeft,
                                             ClockTypes.Game, new Vector2(0, 480), 0.8f, true, new Color(255, 255, 255, 153));
            back.SetFramerateFromSkin();
            // Position (0, 480) with origin (0, 146) places the point 146 pixels down the art at
            // the bottom-left of the field.
            back.OriginPosition = new Vector2(0, 146);
            back.OnClick += back_OnClick;
            back.IsClickable = true;
            back.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 1.0f, 0, 300);
            spriteManager.Add(back);

            pSprite background = new pSprite(SkinManager.Load(@"special-background"), FieldTypes.Standard, 
                                             OriginTypes.TopLeft, 
                                             ClockTypes.Game,
                                             Vector2.Zero, 0, true,
                                             Color.White);
            spriteManager.Add(background);

            // Adding GameBase.WindowOffsetXScaled measures x from the scaled window offset rather
            // than from the raw left edge.
            taiko =
                new pSprite(SkinManager.Load(@"special-taiko"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(GameBase.WindowOffsetXScaled + 220, 163), 0.5f, true,
                            Color.LightGray);
            taiko.IsClickable = true;
            // The sprite starts light gray and brightens to white over 60 ms while hovered.
            taiko.HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60);
            taiko.OnHover += taiko_OnHover;
            taiko.OnClick += taiko_OnClick;
            spriteManager.Add(taiko);

            fruits =
                new pSprite(SkinManager.Load(@"special-fruits"), FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game,
                            new Vector2(GameBase.WindowOffsetXScaled + 430, 363), 0.5f, true,
                            Color.LightGray);
            fruits.IsClickable = true;
            fruits.OnHover+= fruits_OnHover;
            fruits.HoverEffect = new Transformation(Color.LightGray, Color.White, 0, 60);
            fruits.OnClick += fruits_OnClick;
            spriteManager.Add(fruits);

            base.Initialize();
            // LoadComplete runs only after base.Initialize, once every sprite has been added.
            GameBase.LoadComplete();
        }

        void fruits_OnHover(object sender, System.EventArgs e)
        {
            // Only glows that report IsVisible are sent toward the fruits sprite over 4000 ms;
            // glows spawned while hovering are aimed in Update instead.
            spriteManager.GetTagged("glow").ForEach(p => { if (p.IsVisible) p.MoveTo(fruits.CurrentPosition, 4000, EasingTypes.In); });
        }

        void taiko_OnHover(object sender, System.EventArgs e)
        {
            spriteManager.GetTagged("glow").ForEach(p => { if (p.IsVisible) p.MoveTo(taiko.CurrentPosition, 4000, EasingTypes.In); });
        }

        void taiko_OnClick(object sender, System.EventArgs e)
        {
            // The mode is set before GameBase.ChangeMode, so it is already in place when song
            // selection opens.
            Player.Mode = PlayModes.Taiko;
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            GameBase.ChangeMode(OsuModes.SelectPlay);
            // The original sprite is left unchanged; a half-transparent additive clone fades out
            // over 500 ms while scaling from 1 to 1.3, giving a click flash.
            pSprite p = taiko.Clone();
            p.CurrentAlpha = 0.5f;
            p.FadeOut(500);
            p.Transformations.Add(new Transformation(TransformationType.Scale, 1, 1.3f, GameBase.Time, GameBase.Time + 500, EasingTypes.In));
            p.Additive = true;
            spriteManager.Add(p);
        }

        void fruits_OnClick(object sender, System.EventArgs e)
        {
            Player.Mode = PlayModes.Fruits;
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuHit);
            GameBase.ChangeMode(OsuModes.SelectPlay);
            pSprite p = fruits.Clone();
            p.CurrentAlpha = 0.5f;
            p.FadeOut(500);
            p.Transformations.Add(new Transformation(TransformationType.Scale, 1, 1.3f, GameBase.Time, GameBase.Time + 500, EasingTypes.In));
            p.Additive = true;
            spriteManager.Add(p);

        }

        /// <summary>
        /// Static because it uses no instance state; Escape also reaches it through the key
        /// handler.
        /// </summary>
        static void back_OnClick(object sender, System.EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeMode(OsuModes.Menu);
        }

        private bool GameBase_OnKeyRepeat(object sender, Keys k, bool first)
        {
            // Only the first press acts and auto-repeats are ignored; every path returns false.
            if (!first)
                return false;

            switch (k)
            {
                case Keys.Escape:
                    back_OnClick(sender, null);
                    break;
                case Keys.T:
                    taiko_OnClick(null, null);
                    break;
                case Keys.C:
                // C and F both select fruits.
                case Keys.F:                    
                    fruits_OnClick(null, null);
                    break;
            }
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyRepeat -= GameBase_OnKeyRepeat;
            spriteManager.Dispose();
            base.Dispose(disposing);
        }

        public override void Update()
        {
            // Glows are spawned only on frames where AudioEngine.SyncNewBeat is set.
            if(AudioEngine.SyncNewBeat)
            {
                for (int i = 0; i < 10; i++)
                {
                    // Positions snap to a 40-pixel grid, and y starts at the third row. For
                    // example, a scaled height of 480 gives rows 2 to 11, so y runs from 80 to
                    // 440.
                    Vector2 position = new Vector2(GameBase.random.Next(0, GameBase.WindowWidthScaled / 40) * 40, GameBase.random.Next(2, GameBase.WindowHeightScaled / 40) * 40);
                    pSprite p = new pSprite(SkinManager.Load(@"lighting", false, false), OriginTypes.Centre, position, 0.5f,
                                                            false, new Color(255,255,255,0));
                    p.Tag = "glow";
                    p.Additive = true;
                    p.CurrentScale = 2;
                    // Tracing beatLength 500: alpha rises from 0 to 0.2 between +250 and +500 ms,
                    // scale goes from 1.9 to 2 between +250 and +1000, and alpha fades to 0
                    // between +500 and +1000.
                    int time = (int)AudioEngine.beatLength;
                    p.Transformations.Add(new Transformation(TransformationType.Fade, 0, 0.2f, GameBase.Time + time / 2, GameBase.Time + time));
                    p.Transformations.Add(new Transformation(TransformationType.Scale, 1.9f, 2f, GameBase.Time + time / 2, GameBase.Time + 1000));
                    p.Transformations.Add(new Transformation(TransformationType.Fade, 0.2f, 0, GameBase.Time + time, GameBase.Time + 1000, EasingTypes.Out));
                    spriteManager.Add(p);

                    // New glows head to a hovered sprite at once; if both report hovering, the
                    // fruits MoveTo is applied last.
                    if (taiko.Hovering) p.MoveTo(taiko.CurrentPosition, 4000, EasingTypes.In);
                    if (fruits.Hovering) p.MoveTo(fruits.CurrentPosition, 4000, EasingTypes.In);
                }
            }
            
            base.Update();
        }

        public override void Draw()
        {
            // The screen's sprites are drawn before base.Draw.
            spriteManager.Draw();
            base.Draw();
        }

    }
}
