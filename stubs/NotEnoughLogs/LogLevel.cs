// Stand-in for the NotEnoughLogs library: log levels, from the most to the least severe.
namespace NotEnoughLogs;

public enum LogLevel
{
    Critical,
    Error,
    Warning,
    Info,
    Debug,
    Trace,
}
