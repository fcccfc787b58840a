/*
 * The health of a play: CurrentHp between 0 and the maximum of 200, CurrentHpUncapped the same without the
 * caps, and the drain per millisecond. CurrentHp and the drain are the running player's own. Reset fills it.
 * A derived bar builds and draws its own sprites (HpBar.Sprites.cs).
 */
using System;
using osu.Graphics.Sprites;

namespace osu.GameModes.Play.Components
{
    public partial class HpBar
    {
        internal const double HP_BAR_MAXIMUM = 200;

        internal double HpDropRate { get => Player.Instance.HpDropRate; set => Player.Instance.HpDropRate = value; }
        internal double CurrentHp { get => Player.Instance.currentHp; set => Player.Instance.currentHp = value; }
        internal double CurrentHpUncapped = HP_BAR_MAXIMUM;

        protected readonly SpriteManager spriteManager;

        internal HpBar(SpriteManager spriteManager)
        {
            this.spriteManager = spriteManager;
            if (GetType() != typeof(HpBar))
                loadSprites();
        }

        internal virtual void Reset()
        {
            CurrentHp = HP_BAR_MAXIMUM;
            CurrentHpUncapped = HP_BAR_MAXIMUM;
            updateFill();
            if (InitialIncrease && s_barFill != null)
            {
                s_barFill.UseVectorScale = true;
                s_barFill.Transformations.Add(new Transformation(TransformationType.VectorScale, new Microsoft.Xna.Framework.Vector2(0, 1), Microsoft.Xna.Framework.Vector2.One, GameBase.Time, GameBase.Time + 1000, EasingTypes.Out));
            }
        }

        internal virtual void ReduceCurrentHp(double amount)
        {
            CurrentHp = Math.Max(0, CurrentHp - amount);
            CurrentHpUncapped -= amount;
            updateFill();
        }
    }
}
