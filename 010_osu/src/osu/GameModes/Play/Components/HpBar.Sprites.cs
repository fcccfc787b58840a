/*
 * The sprites of a bar that draws itself (the taiko bar): background, fill and the ki icon at the fill's end, in the
 * sprite manager it is given. The fill's drawn width follows the hp; with InitialIncrease a reset grows the fill in
 * from empty. The plain bar draws nothing: the player draws its score bar itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    public partial class HpBar
    {
        protected readonly List<pSprite> SpriteCollection = new List<pSprite>();
        protected pSprite s_barBg;
        protected pSprite s_barFill;
        protected pSprite s_kiIcon;
        internal bool InitialIncrease = true;

        private static readonly Vector2 slideDisplace = new Vector2(0, 20);

        private void loadSprites()
        {
            s_barBg = new pSprite(loadSpriteFromSource(@"scorebar-bg"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 0.9f, true, Color.White);
            s_barFill = new pAnimation(loadSpritesFromSource(@"scorebar-colour"), FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game, new Vector2(3, 10), 0.95f, true, Color.White);
            s_kiIcon = new pSprite(loadSpriteFromSource(@"scorebar-ki"), FieldTypes.WindowScaleOnly, OriginTypes.Centre, ClockTypes.Game, new Vector2(0, 16), 0.97f, true, Color.White);
            SpriteCollection.Add(s_barBg);
            SpriteCollection.Add(s_barFill);
            SpriteCollection.Add(s_kiIcon);
            spriteManager.Add(SpriteCollection);
            UpdateKiPosition();
        }

        protected virtual pTexture loadSpriteFromSource(string p)
        {
            return SkinManager.Load(p);
        }

        protected virtual pTexture[] loadSpritesFromSource(string p)
        {
            return SkinManager.LoadAll(p);
        }

        internal virtual void IncreaseCurrentHp(double amount)
        {
            CurrentHp = Math.Min(HP_BAR_MAXIMUM, CurrentHp + amount);
            CurrentHpUncapped += amount;
            updateFill();
        }

        internal void SetCurrentHp(double hp)
        {
            CurrentHp = hp;
            updateFill();
        }

        private void updateFill()
        {
            if (s_barFill == null)
                return;
            s_barFill.DrawWidth = (int)(s_barFill.Width * (CurrentHp / HP_BAR_MAXIMUM));
            UpdateKiPosition();
        }

        protected virtual void UpdateKiPosition()
        {
            s_kiIcon.CurrentPosition = new Vector2(s_barFill.Rectangle.Right, s_kiIcon.CurrentPosition.Y);
        }

        protected virtual void setVisibility(bool visible)
        {
            SpriteCollection.ForEach(s =>
            {
                if (visible) s.FadeIn(500);
                else s.FadeOut(500);
            });
        }

        internal virtual void SlideIn()
        {
            setVisibility(true);
            SpriteCollection.ForEach(s => s.MoveTo(s.StartPosition, 500));
        }

        internal virtual void SlideOut()
        {
            setVisibility(false);
            SpriteCollection.ForEach(s => s.MoveTo(s.StartPosition - slideDisplace, 500));
        }
    }
}
