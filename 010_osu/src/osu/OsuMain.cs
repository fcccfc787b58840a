/*
 * The program's start. A start that finds the game already running hands it the file it was
 * given and ends; a start without a file asks the running game to close and takes its place.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using osu.IPC;

namespace osu
{
    public static class OsuMain
    {
        /// <summary>
        /// The full path of the program's executable.
        /// </summary>
        public static string FullPath => Assembly.GetEntryAssembly()?.Location ?? typeof(OsuMain).Assembly.Location;

        /// <summary>
        /// The folder that holds the user's files (config, Songs, Skins, Plugins): the working folder.
        /// </summary>
        public static string UserPath => Environment.CurrentDirectory;

        [STAThread]
        public static int Main(string[] args)
        {
            string file = args.Length > 0 ? Path.GetFullPath(args[0]) : null;

            if (file != null && handOverToRunningInstance(file))
                return 0;

            if (IPCServer.killOtherOsu())
                Thread.Sleep(1000);

            using (GameBase game = new GameBase(file))
                game.Run();

            return 0;
        }

        private static bool handOverToRunningInstance(string file)
        {
            try
            {
                using (IPCClient client = new IPCClient())
                    client.LoadFile(file);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the process at once, without the normal shutdown.
        /// </summary>
        public static void ExitImmediately()
        {
            Environment.Exit(0);
        }
    }
}
