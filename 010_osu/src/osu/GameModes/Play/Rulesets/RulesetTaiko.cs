/*
 * Runs the taiko ruleset on top of the shared Ruleset base. Initialize lays out a fixed hit
 * target, the drum bar and four drum-half sprites with fading key labels, while the constructor
 * hooks Update and OnClick to the player's events. A click on a hit circle, or any click while
 * sliding, launches a pair of flying circle sprites, and a fresh button press plays a sample and
 * flashes drum sprites. Update animates the flying circles at a fixed step rate and drops them
 * once hidden. CreateAutoplayReplay turns the hit objects into timed button frames.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Audio;
using osu.Configuration;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;
using osu.GameplayElements;
using osu.GameplayElements.HitObjects;
using osu.GameplayElements.Scoring;
using osu.GameModes.Play.Components;
using osu.Input;
using osu_common.Bancho.Objects;

namespace osu.GameModes.Play.Rulesets
{
    public class RulesetTaiko : Ruleset
    {
        /// <summary>
        /// Created in Initialize and flashed by OnClick; OnClick uses them when a button's half
        /// flag is set, so Initialize has to run before such a click.
        /// </summary>
        private pSprite taikoInnerLeft, taikoInnerRight, taikoOuterLeft, taikoOuterRight;
        /// <summary>
        /// Circles launched by OnClick and moved by Update; a sprite leaves the list once Update
        /// clears its AlwaysDraw.
        /// </summary>
        private List<pSprite> flyingCircles = new List<pSprite>();

        internal RulesetTaiko(Player player)
            : base(player)
        {
            // The per-frame and click events of the player drive this ruleset from here on.
            player.OnUpdate += Update;
            player.OnClick += OnClick;
        }

        private void Update()
        {
            // Health is clamped before the step-rate check, so this runs on every update.
            if (player.currentHp < 0)
                player.currentHp = 0;

            // The motion below uses fixed per-step factors, so it advances only on frames flagged
            // by GameBase.SixtyFramesPerSecondFrame.
            if (!GameBase.SixtyFramesPerSecondFrame)
                return;

            foreach (pSprite s in flyingCircles)
            {
                // X closes 4% of the gap to StartPosition.X plus 2 each step and scale shrinks by
                // 3%; Y rises by TagNumeric/10 while TagNumeric drops by 8, e.g. 18, 17.2, 16.4,
                // so the rise slows and becomes a fall once TagNumeric is negative.
                s.CurrentPosition.X += ((s.StartPosition.X - s.CurrentPosition.X) + 2) * 0.04f;
                s.CurrentScale *= 0.97f;

                s.CurrentPosition.Y -= s.TagNumeric / 10f;
                s.TagNumeric -= 8;

                // After 14 steps TagNumeric is 68 (180 - 112), so the fade starts then; the
                // empty-transformations check keeps it from restarting every step.
                if (s.TagNumeric < 70 && s.Transformations.Count < 1)
                    s.FadeOut(300);

                // After 27 steps TagNumeric is -36, which hides the sprite and marks it for
                // removal below.
                if (s.TagNumeric < -32)
                    s.AlwaysDraw = false;
            }


            // Removal waits until after the loop because the list cannot change while foreach
            // walks it.
            flyingCircles.RemoveAll(p => !p.AlwaysDraw);
        }

        /// <summary>
        /// Takes the clicked hit object or null; with null and no sliding, no circle is launched,
        /// and with null while sliding, the pair uses a fixed orange colour, scale 0.7 and fixed
        /// depths.
        /// </summary>
        internal void OnClick(HitObject h)
        {
            if ( (h != null && h is HitCircle) || Player.IsSliding)
            {
                // Both sprites start at the hit target point (100,150); the overlay's depth is one
                // unit of start time apart (or 0.11 against 0.1) so the two sort consistently.
                pSprite flyingCircle = new pSprite(SkinManager.Load( "hitcircle"), FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, new Vector2(100f, 150f), SpriteManager.drawOrderBwd(h != null ? h.StartTime : 0.1f), true, h != null ? h.Colour : new Color(252, 184, 6));
                // Scale is copied from the object's first sprite, so a passed object needs at
                // least one sprite.
                flyingCircle.CurrentScale = h != null ? h.SpriteCollection[0].CurrentScale : 0.7f;
                HitObjectManager.spriteManager.Add(flyingCircle);
                // StartPosition.X is the point Update eases toward: the score ki's display X in
                // gamefield units; 180 is the starting upward speed Update counts down.
                flyingCircle.StartPosition.X = GameBase.DisplayToGamefieldX(player.s_scoreKi.CurrentPosition.X);
                flyingCircle.TagNumeric = 180;
                flyingCircles.Add(flyingCircle);

                flyingCircle = new pSprite(SkinManager.Load( "hitcircleoverlay"), FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Audio, new Vector2(100f, 150f), SpriteManager.drawOrderBwd(h != null ? h.StartTime - 1 : 0.11f), true, Color.White);
                flyingCircle.CurrentScale = h != null ? h.SpriteCollection[0].CurrentScale : 0.7f;
                flyingCircle.StartPosition.X = GameBase.DisplayToGamefieldX(player.s_scoreKi.CurrentPosition.X);
                flyingCircle.TagNumeric = 180;
                HitObjectManager.spriteManager.Add(flyingCircle);
                flyingCircles.Add(flyingCircle);
            }

            
            // Counts only the first frame of a press, when leftButtonLastBool is false, so holding
            // the button does not repeat the sound.
            if (InputManager.leftButton == ButtonState.Pressed && !InputManager.leftButtonLastBool)
            {
                AudioEngine.PlaySample(AudioEngine.s_HitNormal);
                // leftButton1i and leftButton2i pick the inner halves to flash; both can light on
                // one press.
                if (InputManager.leftButton1i)
                {
                    taikoInnerLeft.Transformations.Clear();
                    // Fades in from the current alpha over a time scaled to the remaining gap, at
                    // most 80 ms (alpha 127 gives (1 - 127/255) * 80, about 40 ms), then fades out
                    // from 100 to 150 ms; clearing first stops old fades from stacking.
                    taikoInnerLeft.Transformations.Add(new Transformation(TransformationType.Fade, taikoInnerLeft.CurrentColour.A / 255f, 1, GameBase.Time, GameBase.Time + (int)((1 - taikoInnerLeft.CurrentColour.A / 255f) * 80), EasingTypes.In));
                    taikoInnerLeft.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 100, GameBase.Time + 150));
                }
                if (InputManager.leftButton2i)
                {
                    taikoInnerRight.Transformations.Clear();
                    taikoInnerRight.Transformations.Add(new Transformation(TransformationType.Fade, taikoInnerRight.CurrentColour.A / 255f, 1, GameBase.Time, GameBase.Time + (int)((1 - taikoInnerRight.CurrentColour.A / 255f) * 80), EasingTypes.In));
                    taikoInnerRight.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 100, GameBase.Time + 150));
                }
            }
            // The right button plays the whistle sample and flashes the outer halves the same way.
            if (InputManager.rightButton == ButtonState.Pressed && !InputManager.rightButtonLastBool)
            {
                AudioEngine.PlaySample(AudioEngine.s_HitWhistle);
                if (InputManager.rightButton1i)
                {
                    taikoOuterLeft.Transformations.Clear();
                    taikoOuterLeft.Transformations.Add(new Transformation(TransformationType.Fade, taikoOuterLeft.CurrentColour.A / 255f, 1, GameBase.Time, GameBase.Time + (int)((1 - taikoOuterLeft.CurrentColour.A / 255f) * 80), EasingTypes.In));
                    taikoOuterLeft.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 100, GameBase.Time + 150));
                }
                if (InputManager.rightButton2i)
                {
                    taikoOuterRight.Transformations.Clear();
                    taikoOuterRight.Transformations.Add(new Transformation(TransformationType.Fade, taikoOuterRight.CurrentColour.A / 255f, 1, GameBase.Time, GameBase.Time + (int)((1 - taikoOuterRight.CurrentColour.A / 255f) * 80), EasingTypes.In));
                    taikoOuterRight.Transformations.Add(new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 100, GameBase.Time + 150));
                }
            }
        }

        internal override HitFactory CreateHitFactory()
        {
            return new HitFactoryTaiko();
        }

        internal override void Initialize()
        {
            // Set before base initialization; RulesetOsu sets the same static flag to false.
            InputManager.MouseButtonInstantRelease = true;

            // The fixed hit target sits at the same gamefield point that flying circles launch
            // from.
            pSprite sprite = new pSprite(SkinManager.Load(@"approachcircle"), FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Game, new Vector2(100f, 150f), 1f, true, new Color(255, 255, 255, 180));
            sprite.CurrentScale = 0.73f;
            HitObjectManager.spriteManager.Add(sprite);

            sprite = new pSprite(SkinManager.Load(@"hitcircle"), FieldTypes.Gamefield, OriginTypes.Centre, ClockTypes.Game, new Vector2(100f, 150f), 0.02f, true, new Color(255, 255, 255, 120));
            sprite.CurrentScale = 0.7f;
            HitObjectManager.spriteManager.Add(sprite);

            sprite = new pSprite(SkinManager.Load(@"taiko-bar-left"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(0f, 162f), 0.95f, true, Color.White);
            HitObjectManager.spriteManager.Add(sprite);

            sprite = new pSprite(SkinManager.Load(@"taiko-bar-right"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(113f, 162f), 0f, true, Color.White);
            HitObjectManager.spriteManager.Add(sprite);


            // Drum halves start fully transparent until OnClick fades them in; each key label is
            // faded out through FadeOut(5000).
            taikoInnerLeft = new pSprite(SkinManager.Load(@"taiko-drum-inner"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(18f, 193f), 0.96f, true, Color.TransparentWhite);
            HitObjectManager.spriteManager.Add(taikoInnerLeft);
            // Binds 1 and 3 label the inner halves, and binds 2 and 4 label the outer ones.
            pText keyLabel = new pText((ConfigManager.sKeyboardBind1).ToString(), 18, new Vector2(25, 212), Vector2.Zero, 0.98f, false, Color.White, true) { TextBold = true };
            keyLabel.FadeOut(5000);
            HitObjectManager.spriteManager.Add(keyLabel);


            taikoInnerRight = new pSprite(SkinManager.Load(@"taiko-drum-inner"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(54, 193), 0.96f, true, Color.TransparentWhite);
            // The inner texture is mirrored for the right half, while for the outer pair it is the
            // left half that is flipped.
            taikoInnerRight.SpriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            HitObjectManager.spriteManager.Add(taikoInnerRight);
            keyLabel = new pText((ConfigManager.sKeyboardBind3).ToString(), 18, new Vector2(64, 212), Vector2.Zero, 0.98f, false, Color.White, true) { TextBold = true };
            keyLabel.FadeOut(5000);
            HitObjectManager.spriteManager.Add(keyLabel);


            taikoOuterLeft = new pSprite(SkinManager.Load(@"taiko-drum-outer"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(8f, 185f), 0.96f, true, Color.TransparentWhite);
            taikoOuterLeft.SpriteEffect = Microsoft.Xna.Framework.Graphics.SpriteEffects.FlipHorizontally;
            HitObjectManager.spriteManager.Add(taikoOuterLeft);
            keyLabel = new pText((ConfigManager.sKeyboardBind2).ToString(), 18, new Vector2(8, 185), Vector2.Zero, 0.98f, false, Color.White, true) { TextBold = true };
            keyLabel.FadeOut(5000);
            HitObjectManager.spriteManager.Add(keyLabel);


            taikoOuterRight = new pSprite(SkinManager.Load(@"taiko-drum-outer"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(53f, 185f), 0.96f, true, Color.TransparentWhite);
            HitObjectManager.spriteManager.Add(taikoOuterRight);
            keyLabel = new pText((ConfigManager.sKeyboardBind4).ToString(), 18, new Vector2(75, 185), Vector2.Zero, 0.98f, false, Color.White, true) { TextBold = true };
            keyLabel.FadeOut(5000);
            HitObjectManager.spriteManager.Add(keyLabel);

            base.Initialize();
        }

        internal override ComboCounter CreateComboCounter()
        {
            // Unlike the osu ruleset's counter, this one is built on the shared sprite manager
            // instead of the player.
            return new ComboCounterTaiko(HitObjectManager.spriteManager);
        }

        /// <summary>
        /// Strikes each drum hit once with its colour's button (the left for a don, the right for a kat) and drums
        /// rolls and spinners with both buttons in turn.
        /// </summary>
        internal override void CreateAutoplayReplay()
        {
            // A new list replaces any earlier replay on the shared ReplayScore, and an idle frame
            // at -100000 opens it.
            InputManager.ReplayScore.replay = new List<bReplayFrame>();
            List<bReplayFrame> replay = InputManager.ReplayScore.replay;
            replay.Add(new bReplayFrame(-100000, 0, 0, pButtonState.None));
            bool don = false;

            foreach (HitObject h in hitObjectManager.hitObjects)
            {
                // Steps every 100 ms from start to end; Math.Max still gives one step when EndTime
                // is before StartTime, and each step presses at time and releases 30 ms later.
                for (int time = h.StartTime; time <= Math.Max(h.StartTime, h.EndTime); time += 100)
                {
                    HitCircleTaiko circle = h as HitCircleTaiko;
                    // A circle takes Left1 unless it is a kat and stops after one press; other
                    // objects flip don each step, so a roll from 1000 to 1300 presses at 1000,
                    // 1100, 1200 and 1300 with alternating buttons, continuing from the previous
                    // object's last press.
                    don = circle != null ? !circle.Kat : !don;
                    replay.Add(new bReplayFrame(time, 0, 0, don ? pButtonState.Left1 : pButtonState.Left2));
                    replay.Add(new bReplayFrame(time + 30, 0, 0, pButtonState.None));
                    if (circle != null)
                        break;
                }
            }
        }
    }
}
