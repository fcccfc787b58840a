// Stand-in for the NotEnoughLogs library: a place log lines are written to.
namespace NotEnoughLogs.Sinks;

public interface ILoggerSink
{
    void Log(LogLevel level, string category, string content);
}
