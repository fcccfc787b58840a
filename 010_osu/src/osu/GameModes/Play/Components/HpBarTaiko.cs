/*
 * Taiko HP bar. Every HP change is scaled by 0.06 before reaching the base class, Reset leaves HP
 * at zero, and textures load from the osu skin source. After each change, CheckFullBar compares
 * "HP is exactly 200" with a stored flag. On entering the full state it adds a looping, pulsing
 * additive copy of the fill sprite and makes the ki icon additive. On leaving it fades and drops
 * that copy. Hiding the bar fades the copies as well.
 */
using System.Collections.Generic;
using osu.Graphics.Sprites;
using osu.Graphics;
using osu_common;
using osu.Graphics.Skinning;

namespace osu.GameModes.Play.Components
{
    public class HpBarTaiko : HpBar
    {
        private bool fullBarGlee;
        private List<pSprite> gleeSprites = new List<pSprite>();

        internal HpBarTaiko(SpriteManager spriteManager)
            : base(spriteManager)
        {
            InitialIncrease = false;

            // Puts the ki icon at the right end of the fill, converting the fill width with
            // WindowRatioInverse.
            s_kiIcon.CurrentPosition = new Microsoft.Xna.Framework.Vector2(s_barFill.CurrentPosition.X + s_barFill.Width * GameBase.WindowRatioInverse, s_kiIcon.CurrentPosition.Y);

            // Over the first second after construction, the ki icon grows from 0 to 1 while
            // rotating from -4 to 0.
            s_kiIcon.Transformations.Add(new Transformation(TransformationType.Scale, 0, 1, GameBase.Time, GameBase.Time + 1000, EasingTypes.In));
            s_kiIcon.Transformations.Add(new Transformation(TransformationType.Rotation, -4, 0, GameBase.Time, GameBase.Time + 1000, EasingTypes.In));
        }

        internal override void SlideIn()
        {
        }

        internal override void SlideOut()
        {
        }

        protected override void setVisibility(bool visible)
        {
            // Fades the overlays before the base hides the rest, so a full-bar pulse does not stay
            // visible.
            if (!visible) gleeSprites.ForEach(s => s.FadeOut(100));

            base.setVisibility(visible);
        }

        internal override void IncreaseCurrentHp(double amount)
        {
            // An increase of 100 reaches the base as 6.
            base.IncreaseCurrentHp(amount * 0.06);
            CheckFullBar();
        }

        protected override pTexture loadSpriteFromSource(string p)
        {
            return SkinManager.Load(p, true, false, true, SkinSource.Osu);
        }

        protected override pTexture[] loadSpritesFromSource(string p)
        {
            return SkinManager.LoadAll(p, SkinSource.Osu, true);
        }

        protected override void UpdateKiPosition()
        {
        }

        private void CheckFullBar()
        {
            // Returns when the full state has not changed, so one overlay is made per entry into
            // the full state, not on every change at 200. Only a value of exactly 200 counts as
            // full.
            if ((CurrentHp == 200) == fullBarGlee)
                return;

            fullBarGlee = CurrentHp == 200;

            if (fullBarGlee)
            {
                pSprite sprite = s_barFill.Clone();

                sprite.Additive = true;
                sprite.Depth += 0.01f;
                sprite.IsLoopable = true;

                // Each fade runs for one second and loops after a 1000 ms delay, with the second
                // starting one second later. Together they pulse the overlay between 0.2 and 1 and
                // then down to 0.12.
                Transformation transformation = new Transformation(TransformationType.Fade, 0.2f, 1, GameBase.Time, GameBase.Time + 1000);
                transformation.Loop = true;
                transformation.LoopDelay = 1000;
                sprite.Transformations.Add(transformation);

                transformation = new Transformation(TransformationType.Fade, 1, 0.12f, GameBase.Time + 1000, GameBase.Time + 2000);
                transformation.Loop = true;
                transformation.LoopDelay = 1000;
                sprite.Transformations.Add(transformation);

                gleeSprites.Add(sprite);

                s_kiIcon.Additive = true;

                // The list holds only this new sprite here, because it is emptied whenever the
                // full state ends.
                spriteManager.Add(gleeSprites);
            }
            else
            {
                // The list is emptied after the fade, so the next full state starts with a fresh
                // overlay.
                gleeSprites.ForEach(s => { s.FadeOut(50); s.AlwaysDraw = false; });
                gleeSprites.Clear();

                s_kiIcon.Additive = false;
            }
        }

        internal override void ReduceCurrentHp(double amount)
        {
            base.ReduceCurrentHp(amount * 0.06);
            CheckFullBar();
        }

        internal override void Reset()
        {
            base.Reset();
            // HP is set to zero after the base reset, so a taiko bar starts empty.
            SetCurrentHp(0);
        }
    }
}
