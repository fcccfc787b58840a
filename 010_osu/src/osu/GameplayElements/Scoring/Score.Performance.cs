namespace osu.GameplayElements.Scoring
{
    public partial class Score
    {
        internal int MaxCombo => maxCombo;
        internal int TotalScore => totalScore;
        internal int OnlineId => onlineId;
    }
}
