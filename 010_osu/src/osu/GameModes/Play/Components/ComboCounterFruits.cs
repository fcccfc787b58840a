/*
 * Shows the combo count as two overlapping text sprites at a horizontal position the caller
 * supplies. InitializeSprites creates both sprites and adds them to the sprite manager. On each
 * increase, OnIncrease copies the second sprite's text into the main one, makes the main number
 * pop and fade later, and plays an expanding, fading additive ghost on the second sprite. Update
 * runs the base update and then moves both sprites to the given x. The slide and visibility
 * overrides are empty, so this counter never animates in or out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace osu.GameModes.Play.Components
{
    public class ComboCounterFruits : ComboCounter
    {
        internal ComboCounterFruits(SpriteManager spriteManager)
            : base(spriteManager)
        {
       }

        protected override void InitializeSprites()
        {
            // Starts fully transparent, so nothing shows until OnIncrease sets its alpha to 1.
            s_hitCombo = new pSpriteText(GetComboString(), SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap, FieldTypes.Standard,
                                          OriginTypes.Centre, ClockTypes.Game, new Vector2(2, 240), 0.9f, true, Color.TransparentWhite);

            // Starts with empty text; the main sprite takes its text from this one on every
            // increase.
            s_hitCombo2 = new pSpriteText("", SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap, FieldTypes.Standard,
                                          OriginTypes.Centre, ClockTypes.Game, new Vector2(2, 240), 0.91f, true, Color.TransparentWhite);
            s_hitCombo2.Additive = true;

            spriteManager.Add(s_hitCombo);
            spriteManager.Add(s_hitCombo2);
        }

        protected override string GetComboString()
        {
            return displayCombo.ToString();
        }

        internal override void SlideIn()
        {
        }

        internal override void SlideOut()
        {
        }

        internal override void EnsureVisible()
        {
        }

        protected override void OnDecrease(int currentCombo)
        {
            base.OnDecrease(currentCombo);
            // After the base handling runs, the shown number fades out over 100 ms instead of
            // showing a lower value.
            s_hitCombo.FadeOut(100);
        }

        protected override void OnIncrease(int currentCombo)
        {
            // Advances by exactly one per call; the currentCombo argument is not used.
            displayCombo = (displayCombo + 1);

            s_hitCombo.Text = s_hitCombo2.Text;

            s_hitCombo.CurrentAlpha = 1;
            // Clearing every transformation restarts the pop even if the last one is still
            // running. For two increases 200 ms apart, the second discards the first scale and its
            // pending fade.
            s_hitCombo.Transformations.Clear();

            // The number shrinks from 2 to 1 over 300 ms, then fades from 1000 to 1300 ms. It
            // disappears 1.3 s after the last increase unless another one arrives.
            Transformation transformation = new Transformation(TransformationType.Scale, 2F, 1F, GameBase.Time, GameBase.Time + 300);
            transformation.Easing = EasingTypes.In;
            transformation.NumericalTag = 1;
            s_hitCombo.Transformations.Add(transformation);

            transformation = new Transformation(TransformationType.Fade, 1, 0, GameBase.Time + 1000, GameBase.Time + 1300);
            transformation.NumericalTag = 1;
            s_hitCombo.Transformations.Add(transformation);

            // Only tag-1 transformations are removed, so the ghost effect restarts while other
            // transformations on this sprite survive.
            s_hitCombo2.Transformations.RemoveAll(tr => { return tr.NumericalTag == 1; });
            // The ghost grows from 2 to 2.4 while fading from 0.7 to 0, both over 400 ms.
            transformation = new Transformation(TransformationType.Scale, 2F, 2.4F, GameBase.Time, GameBase.Time + 400);
            transformation.Easing = EasingTypes.In;

            Transformation transformation2 = new Transformation(TransformationType.Fade, 0.7F, 0, GameBase.Time, GameBase.Time + 400);

            transformation.NumericalTag = 1;
            transformation2.NumericalTag = 1;

            s_hitCombo2.Transformations.Add(transformation);
            s_hitCombo2.Transformations.Add(transformation2);
        }

        internal void Update(float position)
        {
            base.Update();

            // Only X changes; Y stays at the 240 set when the sprites were created.
            s_hitCombo.CurrentPosition.X = position;
            s_hitCombo2.CurrentPosition.X = position;
        }
    }
}
