// Stand-in for the NotEnoughLogs library: writes each line to the console, with time, level and category.
namespace NotEnoughLogs.Sinks;

public class ConsoleSink : ILoggerSink
{
    public void Log(LogLevel level, string category, string content)
    {
        Console.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] [{level}] [{category}] {content}");
    }
}
