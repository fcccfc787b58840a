using System.Diagnostics;

namespace osu
{
    public partial class GameBase
    {
        /// <summary>
        /// The look of the frame counter.
        /// </summary>
        internal enum fpsStyles
        {
            Classic,
            Mid2014
        }

        /// <summary>
        /// The client runs as a tournament spectator client.
        /// </summary>
        internal static bool Tournament;

        /// <summary>
        /// Starts a program with the given arguments.
        /// </summary>
        internal static void ProcessStart(string fileName, string arguments)
        {
            Process.Start(fileName, arguments);
        }
    }
}
