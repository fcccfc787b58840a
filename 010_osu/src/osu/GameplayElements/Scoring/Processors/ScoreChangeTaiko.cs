/*
 * Gives Taiko score changes a base hit value of 300 or 200, picked from bit flags in HitValue
 * after the lowest three bits are cleared.
 */
using osu.GameModes.Play.Rulesets;

namespace osu.GameplayElements.Scoring.Processors
{
	internal sealed class ScoreChangeTaiko : ScoreChange
	{
        override public int BaseHitValue
		{
			get
			{
				// The mask ~7 clears bits 0 to 2 before the tests below.
				IncreaseScoreType type =
					this.HitValue & (IncreaseScoreType)(~7);
				int baseValue = 0;
				// 1536 covers bits 9 and 10, and either one wins over 0x8000. So 0x8200 gives 300,
				// 0x8000 alone gives 200, and anything else gives 0.
				if ((((int)type) & 1536) > 0)
					baseValue = 300;
				else if ((((int)type) & 0x8000) > 0)
					baseValue = 200;

				return baseValue;
			}
		}

        public ScoreChangeTaiko(IncreaseScoreType value, bool increaseCombo, bool addComboMultiplier)
            : base(value, increaseCombo, addComboMultiplier)
        { }
    }
}
