namespace osu_common
{
    public enum PlayModes
    {
        OsuStandard,
        Taiko,
        CatchTheBeat
    }
}
