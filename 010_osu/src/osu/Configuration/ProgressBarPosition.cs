namespace osu.Configuration
{
    public enum ProgressBarPosition
    {
        Off,
        TopRight,
        BottomRight,
        Bottom
    }
}
