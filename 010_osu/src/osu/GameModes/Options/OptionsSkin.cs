/*
 * Shows the skin selection screen with a live preview of gameplay. A paged list of installed
 * skins, some skin-related checkboxes and a score bar sample sit on the right, and a random
 * beatmap autoplays behind them. The constructor hooks the keyboard, forces ModNoVideo on, reads
 * every skin once and calls Reload(true). Reload throws away all sprites and rebuilds the whole
 * screen; with true it also reloads the skin and rebuilds the hit objects. Clicking a skin,
 * changing page or picking a new song all go back through Reload. Dispose unhooks the keyboard and
 * restores the saved ModNoVideo value.
 */
namespace osu.GameModes.Options
{
    using System;
    using System.Collections.Generic;
    using Audio;
    using Configuration;
    using GameplayElements;
    using GameplayElements.Beatmaps;
    using GameplayElements.HitObjects;
    using GameplayElements.HitObjects.Osu;
    using GameplayElements.Scoring;
    using Graphics.Renderers;
    using Graphics.Skinning;
    using Graphics.Sprites;
    using Graphics.UserInterface;
    using Input.Handlers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using osu_common;
    using Zallevan.Engine.Graphics.Font;

    public class OptionsSkin : DrawableGameComponent 
    {
        /// <summary>
        /// Page p shows Skins indices p*12 to p*12+11. For example, page 1 shows 12 to 23.
        /// </summary>
        private const int SKINS_PER_PAGE = 12;

        private HitObjectManager hitObjectManager;
        private readonly SpriteManager spriteManager = new SpriteManager();
        private pText currentSkin;

        private int page;
        /// <summary>
        /// Filled once in the constructor, so skins added while the screen is open do not appear.
        /// </summary>
        private List<Skin> Skins;
        private bool wasNoVideo;

        public OptionsSkin(Game game)
            : base(game)
        {
            // Dispose removes this handler, so it only acts while the screen exists.
            KeyboardHandler.OnKeyPressed += GameBase_OnKeyPressed;

            // The previous value is kept in wasNoVideo and put back in Dispose.
            wasNoVideo = ModManager.ModNoVideo;
            ModManager.ModNoVideo = true;

            Skins = SkinManager.SkinNames().ConvertAll(SkinManager.ReadSkin);
            // Created before the first Reload(true) so the non-null branch there disposes and
            // replaces it.
            hitObjectManager = new HitObjectManagerOsu();
            Reload(true);
        }

        private void Reload(bool loadNewSkin)
        {
            // Every call rebuilds all sprites from scratch; without clearing, each reload would
            // stack a copy of the UI.
            spriteManager.Clear();

            if (loadNewSkin)
            {
                // The skin is reloaded before any sprite below loads its textures, so the rebuilt
                // UI and hit objects use it.
                SkinManager.LoadSkin(true);

                AudioEngine.CurrentSampleSet = SampleSet.None;

                // The old hit objects hold sprites from the previous skin, so they are disposed
                // and rebuilt rather than reused.
                if (hitObjectManager != null)
                {
                    hitObjectManager.Dispose();
                    hitObjectManager = new HitObjectManagerOsu(); 
                }
 
                // With no current beatmap the manager stays empty, and Update returns before
                // touching it.
                if (BeatmapManager.Current != null)
                    hitObjectManager.LoadFile();
            }

            // The left edge of the right-hand column, 200 scaled pixels from the right edge. For
            // example, a scaled width of 1024 gives 824.
            int xOffset = GameBase.WindowWidthScaled - 200;

            pAnimation back = new pAnimation(SkinManager.LoadAll("menu-back", SkinSource.Osu, true), FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game,
                new Vector2(0,480), 0.8f, true, new Color(255, 255, 255, 153));
            
            back.SetFramerateFromSkin();
            // Anchors the button to the bottom-left corner: it is placed at y 480 with its origin
            // 146 pixels down the image.
            back.OriginPosition = new Vector2(0, 146);
            back.OnClick += back_OnClick;
            back.IsClickable = true;
            back.HoverEffect = new Transformation(TransformationType.Fade, 0.6f, 1, 0, 300);
            spriteManager.Add(back);

            pButton getButton = new pButton("Get more skins", new Vector2(xOffset, 400), new Vector2(200, 30), 1.0f, Color.White, delegate { GameBase.ChangeMode(OsuModes.UpdateSkin); });
            getButton.TextColour = Color.Black;
            spriteManager.Add(getButton.SpriteCollection);

            getButton = new pButton("Random Beatmap", new Vector2(xOffset, 440), new Vector2(200, 30), 1.0f, Color.White, newSong);
            getButton.TextColour = Color.Black;
            spriteManager.Add(getButton.SpriteCollection);

            int textOffset = 10;

            spriteManager.Add(new pText("Available Skins:", 20, new Vector2(xOffset + 20, 10), Vector2.Zero, 1,
                                        true, Color.White, true));

            textOffset = 30;

            // The loop always runs 12 times, and textOffset advances 20 per index even past the
            // end of the list. The page controls therefore land at the same height on every page:
            // 30 + 12 × 20 = 270.
            for (int i = page * SKINS_PER_PAGE; i < (page+1) * SKINS_PER_PAGE; i++)
            {
                if (i < Skins.Count)
                {
                    Skin s = Skins[i];

                    // The current skin sits further right than the others (xOffset + 4 versus +
                    // 40) and has a green border. It has no hover slide and IsClickable is not
                    // set.
                    if (s.RawName == SkinManager.Current.RawName)
                    {
                        pText pt = new pText(SkinManager.Current.SkinName, 15, new Vector2(xOffset + 4, textOffset), new Vector2(200, 0), 0.9f, true, Color.White, false);
                        // pt_OnClick reads this Tag back to choose the skin.
                        pt.Tag = s.RawName;
                        pt.TextAlignment = TextAlignment.LeftFixed;
                        pt.BackgroundColour = Color.Black;
                        pt.BorderWidth = 2;
                        pt.BorderColour = Color.LimeGreen;
                        pt.OnClick += pt_OnClick;

                        spriteManager.Add(pt);
                    }
                    else
                    {
                        pText pt = new pText(s.SkinName, 15, new Vector2(xOffset + 40, textOffset), new Vector2(200, 0), 0.9f, true, Color.White, false);
                        pt.Tag = s.RawName;
                        pt.IsClickable = true;
                        pt.TextAlignment = TextAlignment.LeftFixed;
                        pt.BackgroundColour = Color.Black;
                        pt.BorderWidth = 2;
                        pt.BorderColour = Color.OrangeRed;
                        // On hover, the entry slides 36 pixels left over 200 ms.
                        pt.HoverEffect = new Transformation(pt.StartPosition, pt.StartPosition - new Vector2(36, 0), 0, 200);
                        pt.HoverEffect.Easing = EasingTypes.In;
                        pt.OnClick += pt_OnClick;

                        spriteManager.Add(pt);
                    }
                }
                textOffset += 20;
            }

            // Previous is shown only after page 0. Next is shown only while skins remain beyond
            // this page. For example, with 25 skins, Next appears on pages 0 and 1 (25 > 12, 25 >
            // 24) but not on page 2 (25 > 36 is false).
            if (page > 0)
            {
                pText pt = new pText("<< Previous Page", 15, new Vector2(xOffset + 40, textOffset), new Vector2(200, 0), 0.9f, true, Color.White, false);
                pt.IsClickable = true;
                pt.TextAlignment = TextAlignment.LeftFixed;
                pt.BackgroundColour = Color.Black;
                pt.BorderWidth = 2;
                pt.BorderColour = Color.Orange;
                pt.HoverEffect = new Transformation(pt.StartPosition, pt.StartPosition - new Vector2(36, 0), 0, 200);
                pt.HoverEffect.Easing = EasingTypes.In;
                pt.OnClick += prevPage;

                spriteManager.Add(pt);
            }

            textOffset += 10;

            if (Skins.Count > (page + 1) * SKINS_PER_PAGE)
            {
                pText pt = new pText(">> Next Page", 15, new Vector2(xOffset + 40, textOffset), new Vector2(200, 0), 0.9f, true, Color.White, false);
                pt.IsClickable = true;
                pt.TextAlignment = TextAlignment.LeftFixed;
                pt.BackgroundColour = Color.Black;
                pt.BorderWidth = 2;
                pt.BorderColour = Color.Orange;
                pt.HoverEffect = new Transformation(pt.StartPosition, pt.StartPosition - new Vector2(36, 0), 0, 200);
                pt.HoverEffect.Easing = EasingTypes.In;
                pt.OnClick += nextPage;

                spriteManager.Add(pt);
            }

            textOffset += 20;

            // The checkboxes follow at y 300, 320, 340 and 360, above the buttons at 400 and 440.
            pCheckbox skinSamples = new pCheckbox("Use skin's sound samples", new Vector2(xOffset + 5, textOffset), 0.9f, ConfigManager.sSkinSamples);
            skinSamples.Tooltip = "If this is not selected, the default osu! soundset will be used for hit samples";
            skinSamples.OnCheckChanged += skinSamples_OnCheckChanged;
            spriteManager.Add(skinSamples.SpriteCollection);

            textOffset += 20;

            pCheckbox useTaikoSkin = new pCheckbox("Use Taiko skin for Taiko mode", new Vector2(xOffset + 5, textOffset), 0.9f, ConfigManager.sUseTaikoSkin);
            useTaikoSkin.OnCheckChanged += useTaikoSkin_OnCheckChanged;
            useTaikoSkin.Tooltip = "If this is selected and the Taiko skin is present,\nit will always be used when playing Taiko Mod.";

            spriteManager.Add(useTaikoSkin.SpriteCollection);

            textOffset += 20;

            pCheckbox useSkinCursor = new pCheckbox("Always use skin cursor", new Vector2(xOffset + 5, textOffset), 0.9f, ConfigManager.sUseSkinCursor);
            useSkinCursor.Tooltip = "The selected skin's cursor will override any beatmap-specific cursor modifications.";
            useSkinCursor.OnCheckChanged += delegate(object sender, bool status) { ConfigManager.sUseSkinCursor = status; };
            spriteManager.Add(useSkinCursor.SpriteCollection);

            textOffset += 20;

            pCheckbox useSkinSlider = new pCheckbox("Force slider rendering", new Vector2(xOffset + 5, textOffset), 0.9f, ConfigManager.sForceSliderRendering);
            useSkinSlider.Tooltip = "Always use the selected skin's slider rendering. Useful when one of the other styles is incompatible with your machine.";
            useSkinSlider.OnCheckChanged += delegate(object sender, bool status) { ConfigManager.sForceSliderRendering = status; };
            spriteManager.Add(useSkinSlider.SpriteCollection);

            textOffset += 20;

            // Fixed top-left sample of the skin's score bar. Depths run from 0.9 for the
            // background to 0.99 for the last ki sprite, so the layers stack in that order.
            pAnimation scoreBar = new pAnimation(SkinManager.LoadAll(@"scorebar-colour"),
                                                 FieldTypes.Standard,
                                                 OriginTypes.TopLeft,
                                                 ClockTypes.Game,
                                                 new Vector2(3, 10), 0.95f, true, Color.White, null);
            scoreBar.DrawWidth = 460;

            spriteManager.Add(scoreBar);

            pSprite scoreKi = new pSprite(SkinManager.Load(@"scorebar-ki"), OriginTypes.Centre, 
                                    new Vector2(287, 16), 0.97f, true, Color.White);
            spriteManager.Add(scoreKi);

            pSprite scoreKiDanger = new pSprite(SkinManager.Load(@"scorebar-kidanger"), OriginTypes.Centre, 
                                    new Vector2(160, 16), 0.98f, true, Color.White);
            spriteManager.Add(scoreKiDanger);

            pSprite scoreKiDanger2 = new pSprite(SkinManager.Load(@"scorebar-kidanger2"), OriginTypes.Centre, 
                                    new Vector2(100, 16), 0.99f, true, Color.White);
            spriteManager.Add(scoreKiDanger2);

            pSprite scoreBarBg = new pSprite(SkinManager.Load(@"scorebar-bg"), Vector2.Zero, 0.9f, true, Color.White);
            spriteManager.Add(scoreBarBg);

            // A translucent black strip at depth 0.2 behind the right-hand column, keeping the
            // list readable over the gameplay preview.
            pSprite curtain = new pSprite(GameBase.WhitePixel, new Vector2(xOffset, 0), 0.2f, true,
                                          new Color(0, 0, 0, 160));
            curtain.VectorScale = new Vector2(320, 768);
            curtain.UseVectorScale = true;
            spriteManager.Add(curtain);

            // Rebuilt and faded in again on every Reload.
            currentSkin =
                new pText(SkinManager.Current.SkinName + " by " + SkinManager.Current.SkinAuthor, 24, new Vector2(0, 30),
                          Vector2.Zero, 1, true, Color.White, true) { TextBold = true };
            currentSkin.FadeInFromZero(1500);
            spriteManager.Add(currentSkin);
        }

        /// <summary>
        /// Stores the setting, then reloads all samples and the current sample set so the change is
        /// heard at once.
        /// </summary>
        void skinSamples_OnCheckChanged(object sender, bool status)
        {
            ConfigManager.sSkinSamples = status;

            AudioEngine.LoadAllSamples(true);
            AudioEngine.LoadSampleSet(AudioEngine.CurrentSampleSet);
        }

        void useTaikoSkin_OnCheckChanged(object sender, bool status)
        {
            ConfigManager.sUseTaikoSkin = status;
        }


        /// <summary>
        /// Paging rebuilds the UI only; the skin and hit objects stay as they are.
        /// </summary>
        void nextPage(object sender, EventArgs e)
        {
            page++;
            Reload(false);
        }

        void prevPage(object sender, EventArgs e)
        {
            page--;
            Reload(false);
        }

        /// <summary>
        /// The sender is the clicked pText. Its Tag holds the skin's RawName, set in Reload.
        /// </summary>
        void pt_OnClick(object sender, EventArgs e)
        {
            ConfigManager.sSkin = (string)((pSprite) sender).Tag;
            Reload(true);
        }

        /// <summary>
        /// Picks a random beatmap and plays its preview with a fresh Reload(true). It does nothing
        /// when no beatmaps exist.
        /// </summary>
        void newSong(object sender, EventArgs e)
        {
            if (BeatmapManager.Beatmaps.Count > 0)
            {
                Beatmap b = BeatmapManager.Beatmaps[GameBase.random.Next(0, BeatmapManager.Beatmaps.Count)];

                int i = 0;
                if (BeatmapManager.Current != null)
                {
                    // Redraws while the pick has the current song's title or lacks audio, at most
                    // 7 more times (i goes from 0 to 6 before the break). The final pick may
                    // therefore still be the same song or lack audio.
                    while (b.SortTitle == BeatmapManager.Current.SortTitle || !b.AudioPresent)
                    {
                        b = BeatmapManager.Beatmaps[GameBase.random.Next(0, BeatmapManager.Beatmaps.Count)];
                        if (i++ > 5)
                            break;
                    }
                }


                BeatmapManager.Current = b;
                AudioEngine.LoadAudio(BeatmapManager.Current, false, false);

                // Reload(true) is needed so the hit objects are loaded from the newly chosen
                // beatmap.
                Reload(true);

                AudioEngine.seekTo(BeatmapManager.Current.PreviewTime);
                AudioEngine.Play();
                AudioEngine.Time = 0;
            }
        }

        /// <summary>
        /// Plays the back sample and returns straight to the main options mode.
        /// </summary>
        private static void back_OnClick(object sender, EventArgs e)
        {
            AudioEngine.continuePlayback = true;
            AudioEngine.PlaySample(AudioEngine.s_MenuBack);
            GameBase.ChangeModeInstant(OsuModes.Options);
        }

        /// <summary>
        /// Q and Escape both act as the back button. The method returns true only for those two
        /// keys.
        /// </summary>
        private static bool GameBase_OnKeyPressed(object sender, Keys k)
        {
            if (k == Keys.Q || k == Keys.Escape)
                back_OnClick(null, null);
            return k == Keys.Q || k == Keys.Escape;
        }

        /// <summary>
        /// Besides tearing down its own managers, disposal puts back the ModNoVideo value saved by
        /// the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            KeyboardHandler.OnKeyPressed -= GameBase_OnKeyPressed;
            hitObjectManager.Dispose();
            spriteManager.Dispose();

            base.Dispose(disposing);
            ModManager.ModNoVideo = wasNoVideo;
        }

        /// <summary>
        /// Runs each frame. When the audio has stopped, such as after a preview ends, a new song is
        /// chosen so the preview keeps going.
        /// </summary>
        public override void Update()
        {
            if (AudioEngine.AudioState == AudioStates.Stopped)
            {
                newSong(null, null);
            }
            AudioEngine.LoadSampleSet(AudioEngine.CurrentSampleSet);

            // No beatmap means an empty hit object list, so the seek and autoplay below are
            // skipped.
            if (BeatmapManager.Current == null) return;

            //seek start
            if (hitObjectManager.hitObjects.Count > 0 &&
                hitObjectManager.hitObjects[0].StartTime - 1000 > AudioEngine.Time)
                AudioEngine.seekTo(hitObjectManager.hitObjects[0].StartTime - 1000 - AudioEngine.Offset);

            //AUTOPLAY
            foreach (HitObject h in hitObjectManager.hitObjectsMinimal)
            {
                // Fake autoplay: each frame, an unhit object within 16 ms of its end has about a
                // 43% chance of being hit. Slider starts get about a 44% chance, so the preview
                // shows occasional misses.
                if (!h.IsHit && h.EndTime - AudioEngine.Time < 16 && GameBase.random.NextDouble() > 0.57)
                    hitObjectManager.Hit(h);
                SliderOsu s = h as SliderOsu;
                if (s != null && !s.StartIsHit && s.StartTime - AudioEngine.Time < 16 && GameBase.random.NextDouble() > 0.56)
                    s.HitStart();
            }
            hitObjectManager.Update();

            base.Update();
        }

        public override void Draw()
        {
            // Without an event manager there is no loaded beatmap to draw, and only the UI is
            // shown.
            if (hitObjectManager.eventManager != null)
            {
                hitObjectManager.eventManager.DrawBG();
                hitObjectManager.eventManager.DrawFG();
                hitObjectManager.Draw();
            }

            // The UI is drawn after the gameplay preview so it sits on top.
            spriteManager.Draw();
            base.Draw();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Signals that loading has finished, after base initialisation.
            GameBase.LoadComplete();
        }
    }
}
