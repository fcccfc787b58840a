/*
 * The folder the skins are kept in, one folder each, and work that runs beside the game loop.
 */
using System;
using System.IO;
using System.Threading;

namespace osu
{
    public partial class GameBase
    {
        internal static string SkinDirectory => Path.Combine(OsuMain.UserPath, "Skins");

        /// <summary>
        /// Runs the work on a background thread of its own.
        /// </summary>
        internal static void RunBackgroundThread(Action work)
        {
            new Thread(() => work()) { IsBackground = true }.Start();
        }
    }
}
