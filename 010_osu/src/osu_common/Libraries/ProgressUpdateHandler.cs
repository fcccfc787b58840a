using System.Runtime.InteropServices;

namespace osu_common.Libraries
{
    /// <summary>
    ///     Progress updater for performing on another thread.
    /// </summary>
    [ComVisible(false)]
    public delegate void ProgressUpdateHandler(object sender, long current, long total);
}
