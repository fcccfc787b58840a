// Stand-in for the NotEnoughLogs library: the span overloads of LogWarning and LogDebug that the client's GeckoNet code calls.
namespace NotEnoughLogs;

public partial class Logger
{
    public void LogWarning(Enum category, ReadOnlySpan<char> content) => Log(LogLevel.Warning, category, content.ToString());
    public void LogDebug(Enum category, ReadOnlySpan<char> content) => Log(LogLevel.Debug, category, content.ToString());
}
