/*
 * Defines four named states: NoUpdate, Error, NeedsRestart and Completed.
 */
namespace osu_common.Updater
{
    public enum UpdateState
    {
        NoUpdate,
        Error,
        NeedsRestart,
        Completed
    }
}
