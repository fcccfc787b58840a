// Stand-in for the NotEnoughLogs library: the span overload of LogInfo that the client's WebSocket connector calls.
namespace NotEnoughLogs;

public partial class Logger
{
    public void LogInfo(Enum category, ReadOnlySpan<char> content) => Log(LogLevel.Info, category, content.ToString());
}
