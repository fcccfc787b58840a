namespace osu.GameModes.Play.Components
{
    public enum ProgressBarTypes
    {
        Pie,
        TopRight,
        BottomRight,
        Bottom
    }
}
