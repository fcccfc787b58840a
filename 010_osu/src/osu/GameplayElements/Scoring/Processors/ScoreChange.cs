/*
 * Holds one scoring event: the hit kind, whether it raises the combo, and whether the combo
 * multiplier applies. It also converts the hit kind into a fixed base point value. The combo value
 * at the time of the hit is kept alongside but is not filled in by the constructor.
 */
using osu.GameModes.Play.Rulesets;

namespace osu.GameplayElements.Scoring.Processors
{
    class ScoreChange
    {
        public bool ComboMultiplier;
        public bool ComboIncrease;
        /// <summary>
        /// This field is not set by the constructor, so it stays 0 until a caller assigns it.
        /// </summary>
        public int ComboAtHit;

        public IncreaseScoreType HitValue;

        public ScoreChange(IncreaseScoreType value, bool increaseCombo, bool addComboMultiplier)
        {
            HitValue = value;
            ComboIncrease = increaseCombo;
            ComboMultiplier = addComboMultiplier;
        }

        /// <summary>
        /// Each variant of a judgement shares its points, so all four Hit300 kinds give 300.
        /// SpinnerSpinPoints scores like a 100 and SpinnerBonus like a 300. Subclasses may override
        /// this.
        /// </summary>
        public virtual int BaseHitValue
        {
            get
            {
                switch (HitValue)
                {
                    case IncreaseScoreType.SliderTick:
                    case IncreaseScoreType.FruitTick:
                    case IncreaseScoreType.FruitTickTiny:
                        return 10;
                    case IncreaseScoreType.SliderRepeat:
                        return 30;
                    case IncreaseScoreType.Hit50:
                    case IncreaseScoreType.Hit50m:
                    case IncreaseScoreType.Hit50k:
                    case IncreaseScoreType.Hit50g:
                        return 50;
                    case IncreaseScoreType.Hit100:
                    case IncreaseScoreType.Hit100m:
                    case IncreaseScoreType.Hit100k:
                    case IncreaseScoreType.Hit100g:
                    case IncreaseScoreType.SpinnerSpinPoints:
                        return 100;
                    case IncreaseScoreType.Hit300:
                    case IncreaseScoreType.Hit300m:
                    case IncreaseScoreType.Hit300k:
                    case IncreaseScoreType.Hit300g:
                    case IncreaseScoreType.SpinnerBonus:
                        return 300;
                }
                // Any hit kind not listed in the switch is worth nothing.
                return 0;
            }
        }
    }
}
