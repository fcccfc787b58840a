using System;
using Microsoft.Xna.Framework.Graphics;

namespace Zallevan.Engine.Logging
{
    public static class Logger
    {
        /// <summary>
        /// Raised for each line logged, on the thread that logged it.
        /// </summary>
        public static event Action<LogLine> OnLog;

        public static void Log(string message, LoggingTarget target = LoggingTarget.Runtime, LogLevel level = LogLevel.Verbose)
        {
            LogLine line = new LogLine(message, target, level);
            Console.WriteLine($"[{target}] [{level}] {message}");
            OnLog?.Invoke(line);
        }

        public static void Log(string message, LogLevel level) => Log(message, LoggingTarget.Runtime, level);

        public static Color ToColor(this LoggingTarget target) => target switch
        {
            LoggingTarget.Runtime => Color.CornflowerBlue,
            LoggingTarget.Network => Color.MediumSeaGreen,
            LoggingTarget.Tournament => Color.Orchid,
            LoggingTarget.Update => Color.Goldenrod,
            LoggingTarget.Performance => Color.Tomato,
            LoggingTarget.Debug => Color.SlateBlue,
            _ => Color.Gray
        };

        public static Color ToColor(this LogLevel level) => level switch
        {
            LogLevel.Debug => Color.Gray,
            LogLevel.Verbose => Color.SteelBlue,
            LogLevel.Important => Color.DarkOrange,
            LogLevel.Error => Color.Red,
            _ => Color.Gray
        };
    }
}
