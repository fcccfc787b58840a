using osu.GameModes.Play.Rulesets;

namespace osu.GameplayElements.Scoring.Processors
{
    class ScoreChange
    {
        public bool ComboMultiplier;
        public bool ComboIncrease;
        public int ComboAtHit;

        public IncreaseScoreType HitValue;

        public ScoreChange(IncreaseScoreType value, bool increaseCombo, bool addComboMultiplier)
        {
            HitValue = value;
            ComboIncrease = increaseCombo;
            ComboMultiplier = addComboMultiplier;
        }

        public virtual int BaseHitValue
        {
            get
            {
                switch (HitValue & ~IncreaseScoreType.IsBonus)
                {
                    case IncreaseScoreType.Hit10:
                        return 10;
                    case IncreaseScoreType.Hit30:
                    case IncreaseScoreType.Default:
                        return 30;
                    case IncreaseScoreType.Hit50:
                        return 50;
                    case IncreaseScoreType.Hit100:
                    case IncreaseScoreType.GekiDefault:
                        return 100;
                    case IncreaseScoreType.Hit300:
                        return 300;
                    case IncreaseScoreType.Hit300g:
                        return 500;
                }
                return 0;
            }
        }
    }
}
