/*
 * Shows the running combo number for the Bemani ruleset, centred over the play columns and
 * mirrored vertically when the columns are upside down. The base counter drives it through
 * animateIncrease and animateDecrease. Update tints the number toward the skin's hold colour while
 * Player.IsSliding is set and turns it back to white when that flag clears. A combo break above 20
 * also spawns a copy of the number in the break colour, which grows and fades away.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.GameModes.Play.Rulesets.Bejeweled;
using osu.Graphics.Skinning;

namespace osu.GameModes.Play.Components
{
    internal class ComboCounterBemani : ComboCounter
    {
        private Color holdColour;
        private Color breakColour;
        /// <summary>
        /// Set once the hold-colour fade has been queued for the current slide, so Update adds it
        /// once per slide instead of on every frame.
        /// </summary>
        private bool isFading = false;

        public ComboCounterBemani(SpriteManager spriteManager) : base(spriteManager, SkinManager.CurrentManiaSkin.FontCombo)
        {
            // X is the midpoint of the column area. Y is the skin's combo position, or 480 minus
            // it when the columns are upside down, so 100 becomes 380.
            s_hitCombo.CurrentPosition = new Vector2(Rulesets.Bemani.ConfigMania.ColumnStart + Rulesets.Bemani.ConfigMania.ColumnDisplayTotal / 2, Rulesets.Bemani.ConfigMania.UpsideDown ? 480 - SkinManager.CurrentManiaSkin.ComboPosition : SkinManager.CurrentManiaSkin.ComboPosition);
            s_hitCombo.OriginPosition = Vector2.Zero;
            s_hitCombo.OriginType = OriginTypes.Centre;

            // Both colours fall back to fixed values when the mania skin does not define
            // ColourHold or ColourBreak.
            if (!SkinManager.CurrentManiaSkin.Colours.TryGetValue("ColourHold", out holdColour))
            { holdColour = new Color(255, 199, 51); }
            if (!SkinManager.CurrentManiaSkin.Colours.TryGetValue("ColourBreak", out breakColour))
            { breakColour = Color.Red; }
        }

        protected override string GetComboString()
        {
            // Shows the bare number with no suffix.
            return displayCombo.ToString();
        }

        internal override void SlideOut()
        {
            // Hiding and showing are plain 500 ms fades of the number, with no movement.
            s_hitCombo.FadeOut(500, EasingTypes.None);
        }

        internal override void SlideIn()
        {
            s_hitCombo.FadeIn(500, EasingTypes.None);
        }

        internal override void Update()
        {
            base.Update();
            if (Player.IsSliding && !isFading)
            {
                isFading = true;
                // Fades from white to the hold colour over 300 ms, starting at the current game
                // time.
                s_hitCombo.Transformations.Add(new Transformation(Color.White, holdColour, GameBase.Time, GameBase.Time + 300));
            }
            else if (!Player.IsSliding)
            {
                isFading = false;
                // Runs on every frame without a slide, so the colour is forced back to white.
                s_hitCombo.StartColour = Color.White;
            }
        }

        protected override void animateIncrease(int currentCombo)
        {
            // displayCombo moves up by exactly one per call whatever currentCombo is, and the
            // shown text is copied from s_hitCombo2.
            displayCombo++;
            s_hitCombo.Text = s_hitCombo2.Text;
            // Dropping the previous stretch (tag 1) restarts the bounce on each hit, so stacked
            // transforms do not fight over the scale.
            s_hitCombo.Transformations.RemoveAll(tr => tr.TagNumeric == 1);
            // Stretches the number to 1.4 times its height and eases it back to normal over 300
            // ms.
            Transformation t = new Transformation(TransformationType.VectorScale, new Vector2(1.0f, 1.4f), new Vector2(1.0f, 1.0f), GameBase.Time, GameBase.Time + 300);
            t.Easing = EasingTypes.Out;
            t.TagNumeric = 1;
            s_hitCombo.Transformations.Add(t);
        }

        protected override void animateDecrease(int currentCombo)
        {
            base.animateDecrease(currentCombo);
            // This check reads displayCombo after base.animateDecrease has run. Only a break from
            // a displayed combo above 20 gets the effect.
            if (currentCombo == 0 && displayCombo > 20)
            {
                // The break copy uses the general skin's combo font and overlap, not the mania
                // skin's, and is tinted with breakColour.
                pSpriteText breakSprite = new pSpriteText(s_hitCombo.Text, SkinManager.Current.FontCombo, SkinManager.Current.FontScoreOverlap, FieldTypes.Standard, OriginTypes.Centre, ClockTypes.Game, Vector2.Zero, 0.915f, true, breakColour);
                breakSprite.CurrentPosition = s_hitCombo.CurrentPosition;
                breakSprite.OriginPosition = Vector2.Zero;
                // Over 200 ms the copy fades from 0.8 to 0 while scaling from 1 to 4.
                breakSprite.Transformations.Add(new Transformation(TransformationType.Fade, 0.8f, 0, GameBase.Time, GameBase.Time + 200));
                breakSprite.Transformations.Add(new Transformation(TransformationType.Scale, 1, 4, GameBase.Time, GameBase.Time + 200));
                spriteManager.Add(breakSprite);
            }
        }
    }
}
