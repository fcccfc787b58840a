namespace osu_common
{
    public enum MatchScoringTypes
    {
        Score,
        Accuracy
    }
}
