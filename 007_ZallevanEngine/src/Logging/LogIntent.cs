/*
 * Defines byte-backed enums for a log entry's severity and the subsystem it targets.
 */
namespace Zallevan.Engine.Logging
{
    /// <summary>
    /// Values rise with severity, so levels compare numerically: Error (3) &gt; Verbose (1).
    /// </summary>
    public enum LogLevel : byte
    {
        Debug = 0,
        Verbose = 1,
        Important = 2,
        Error = 3
    }

    public enum LoggingTarget : byte
    {
        Runtime,
        Network,
        Tournament,
        Update,
        Performance,
        Debug,
        Console
    }
}
