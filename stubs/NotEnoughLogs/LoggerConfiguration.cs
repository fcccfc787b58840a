// Stand-in for the NotEnoughLogs library: which levels a logger passes on, and how it writes.
using NotEnoughLogs.Behaviour;

namespace NotEnoughLogs;

public class LoggerConfiguration
{
    /// <summary>The least severe level that is still written.</summary>
    public LogLevel MaxLevel { get; set; } = LogLevel.Info;

    /// <summary>How lines reach the sinks; null writes them at once on the calling thread.</summary>
    public LoggingBehaviour? Behaviour { get; set; }
}
