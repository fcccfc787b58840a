/*
 * Song-select display options: scroll-speed readout detail, screen theme and summary content.
 */
namespace osu.GameModes.Select
{
    public enum ScrollSpeedDisplay { Disabled, Basic, Detailed, DigitalClient }
    public enum SongSelectionTheme { UseSkinStyle, Classic, Modern, ModernPreferOldGraphics, normenia }
    public enum SummaryType { Disable, PP, MaxScore, PPAndMaxScore }
}
