/*
 * The combo counter's sprites: the combo shown (displayCombo) and a second copy that pops over it when the
 * combo rises. A mode's counter places them, writes the combo its own way and slides them in and out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    public partial class ComboCounter
    {
        internal pSpriteText s_hitCombo;
        internal pSpriteText s_hitCombo2;
        protected int displayCombo;

        protected virtual void InitializeSprites()
        {
            s_hitCombo = new pSpriteText(GetComboString(), SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap, FieldTypes.Standard,
                                         OriginTypes.BottomLeft, ClockTypes.Game, new Vector2(3, 477), 0.92f, true, Color.White);
            s_hitCombo2 = new pSpriteText(GetComboString(), SkinManager.Current.FontScore, SkinManager.Current.FontScoreOverlap, FieldTypes.Standard,
                                          OriginTypes.BottomLeft, ClockTypes.Game, new Vector2(3, 477), 0.91f, true, Color.TransparentWhite);
            spriteManager.Add(s_hitCombo);
            spriteManager.Add(s_hitCombo2);
        }

        protected virtual string GetComboString()
        {
            return displayCombo + @"x";
        }

        internal virtual void SlideIn()
        {
            s_hitCombo.FadeIn(120);
        }

        internal virtual void SlideOut()
        {
            s_hitCombo.FadeOut(120);
        }

        /// <summary>
        /// The combo rose to currentCombo: the copy pops with the new number, which the counter then shows.
        /// </summary>
        protected virtual void OnIncrease(int currentCombo)
        {
            displayCombo = currentCombo;
            s_hitCombo2.Text = GetComboString();
            s_hitCombo2.Transformations.Add(new Transformation(TransformationType.Fade, 0.6f, 0, GameBase.Time, GameBase.Time + 300));
            s_hitCombo.Text = s_hitCombo2.Text;
        }
    }
}
