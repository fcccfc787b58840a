namespace osu_common.Bancho.Enums
{
    public enum SlotTeams
    {
        Neutral,
        Blue,
        Red
    }
}
