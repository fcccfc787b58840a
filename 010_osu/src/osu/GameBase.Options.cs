/*
 * The folder the skins are kept in, one folder each, work that runs beside the game loop, and
 * whether the game runs under Wine.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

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

        /// <summary>
        /// Runs asynchronous work (a language download) beside the game; its failure is reported instead of ending the game.
        /// </summary>
        internal static void RunBackgroundThread(Func<Task> work)
        {
            new Thread(() => work().ContinueWith(t => Instance.ErrorSubmission.Submit(t.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted)) { IsBackground = true }.Start();
        }

        private static bool? isWine;

        /// <summary>
        /// Whether the game runs under Wine, which keeps its own settings under HKLM\Software\Wine.
        /// </summary>
        internal static bool IsWine
        {
            get
            {
                if (isWine == null)
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Wine"))
                        isWine = key != null;
                return isWine.Value;
            }
        }
    }
}
