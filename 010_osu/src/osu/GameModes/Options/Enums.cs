/*
 * Enumerations for the options screens: benchmark date formats and sort orders, plus message-box
 * button sets and the dialog results a choice can return.
 */
namespace osu.GameModes.Options
{
    public enum BenchmarkDateFormat
    {
        Standard,
        Numerical
    }

    public enum BenchmarkSortOption
    {
        Score,
        DateSubmitted
    }

    public enum MessageBoxButtons
    {
        OK,
        OKCancel,
        YesNo,
        AbortRetryIgnore,
        RetryCancel,
        YesNoCancel
    }

    public enum DialogResult
    {
        OK,
        Yes,
        No,
        Abort,
        Retry,
        Ignore,
        Cancel
    }
}
