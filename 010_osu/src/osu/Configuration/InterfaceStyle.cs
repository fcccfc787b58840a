namespace osu.Configuration
{
    public enum InterfaceStyle
    {
        Default,
        Hidden
    }
}
