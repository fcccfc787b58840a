/*
 * Writes a log line, tagged with its target, to the console and to the trace listeners (which
 * feed the on-screen log).
 */
using System;
using System.Diagnostics;

namespace osu_common.Helpers
{
    public static class Logger
    {
        public static void Log(string message, LoggingTarget target = LoggingTarget.Runtime)
        {
            string line = $"[{DateTime.Now:HH:mm:ss}] [{target}] {message}";
            Console.WriteLine(line);
            Trace.WriteLine(line);
        }
    }
}
