/*
 * Moves the base class's two combo sprites to (53, 211) at scale 0.8 for the taiko layout. On each
 * increase it stretches the main number vertically from 1.4 back to 1 over 300 ms. SlideIn and
 * SlideOut are empty, so the counter stays in place.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Graphics.Skinning;

namespace osu.GameModes.Play.Components
{
    public class ComboCounterTaiko : ComboCounter
    {
        internal ComboCounterTaiko(SpriteManager spriteManager)
            : base(spriteManager)
        {
            s_hitCombo.CurrentPosition = new Vector2(53, 211);
            s_hitCombo.StartPosition = new Vector2(53, 211);
            s_hitCombo.OriginPosition = Vector2.Zero;

            s_hitCombo2.CurrentPosition = new Vector2(53, 211);
            s_hitCombo2.OriginPosition = Vector2.Zero;

            s_hitCombo.CurrentScale = 0.8f;
            s_hitCombo2.CurrentScale = 0.8f;
            s_hitCombo.OriginType = OriginTypes.BottomCentre;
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

        protected override void OnIncrease(int currentCombo)
        {
            // Advances by exactly one per call, whatever value currentCombo holds.
            displayCombo = (displayCombo + 1);

            s_hitCombo.Text = s_hitCombo2.Text;

            // Only tag-1 transformations are removed, so a new increase restarts the stretch
            // without touching other effects on this sprite.
            s_hitCombo.Transformations.RemoveAll(tr => { return tr.NumericalTag == 1; });

            Transformation transformation = new Transformation(TransformationType.VectorScale, new Vector2(1, 1.4f), new Vector2(1, 1), GameBase.Time, GameBase.Time + 300);
            transformation.Easing = EasingTypes.In;
            transformation.NumericalTag = 1;
            s_hitCombo.Transformations.Add(transformation);
        }
    }
}
