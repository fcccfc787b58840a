namespace osu_common
{
    public enum MatchTeamTypes
    {
        HeadToHead,
        TagCoop,
        TeamVs,
        TagTeamVs
    }
}
