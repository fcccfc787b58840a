/*
 * Update channel choices with fixed numeric values, a callback that reports a final update state,
 * and the states an update check or install can pass through.
 */
using System.Runtime.InteropServices;

namespace osu_common.Updater
{
    [ComVisible(false)]
    public enum ReleaseStream
    {
        CuttingEdge = 0,

        Stable40 = 1,

        Stable = 2
    }

    [ComVisible(false)]
    public delegate void UpdateCompleteDelegate(UpdateStates state);

    [ComVisible(false)]
    public enum UpdateStates
    {
        NoUpdate,
        Checking,
        Updating,
        Error,
        NeedsRestart,
        Completed,
        EmergencyFallback
    }
}
