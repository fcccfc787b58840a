/*
 * The health of a play: CurrentHp between 0 and the maximum of 200, CurrentHpUncapped the same without the
 * caps, and the drain per millisecond. CurrentHp and the drain are the running player's own. Reset fills it.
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
        }

        internal void Reset()
        {
            CurrentHp = HP_BAR_MAXIMUM;
            CurrentHpUncapped = HP_BAR_MAXIMUM;
        }

        internal void ReduceCurrentHp(double amount)
        {
            CurrentHp = Math.Max(0, CurrentHp - amount);
            CurrentHpUncapped -= amount;
        }
    }
}
