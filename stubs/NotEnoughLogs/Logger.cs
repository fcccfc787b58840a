// Stand-in for the NotEnoughLogs library: formats a line and passes it to every sink when its level is
// within the configured MaxLevel.
using NotEnoughLogs.Sinks;

namespace NotEnoughLogs;

public partial class Logger : IDisposable
{
    private readonly ILoggerSink[] _sinks;
    private readonly LoggerConfiguration _configuration;

    public Logger(IEnumerable<ILoggerSink> sinks, LoggerConfiguration? configuration = null)
    {
        _sinks = sinks.ToArray();
        _configuration = configuration ?? new LoggerConfiguration();
    }

    public void Log(LogLevel level, Enum category, string content)
    {
        if (level > _configuration.MaxLevel)
            return;

        string categoryName = category.ToString();
        void Write()
        {
            foreach (ILoggerSink sink in _sinks)
                sink.Log(level, categoryName, content);
        }

        if (_configuration.Behaviour is null)
            Write();
        else
            _configuration.Behaviour.Write(Write);
    }

    public void Log(LogLevel level, Enum category, string format, params object[] args)
        => Log(level, category, string.Format(format, args));

    public void LogCritical(Enum category, string content) => Log(LogLevel.Critical, category, content);
    public void LogCritical(Enum category, string format, params object[] args) => Log(LogLevel.Critical, category, format, args);
    public void LogError(Enum category, string content) => Log(LogLevel.Error, category, content);
    public void LogError(Enum category, ReadOnlySpan<char> content) => Log(LogLevel.Error, category, content.ToString());
    public void LogError(Enum category, string format, params object[] args) => Log(LogLevel.Error, category, format, args);
    public void LogWarning(Enum category, string content) => Log(LogLevel.Warning, category, content);
    public void LogWarning(Enum category, string format, params object[] args) => Log(LogLevel.Warning, category, format, args);
    public void LogInfo(Enum category, string content) => Log(LogLevel.Info, category, content);
    public void LogInfo(Enum category, string format, params object[] args) => Log(LogLevel.Info, category, format, args);
    public void LogDebug(Enum category, string content) => Log(LogLevel.Debug, category, content);
    public void LogDebug(Enum category, string format, params object[] args) => Log(LogLevel.Debug, category, format, args);
    public void LogTrace(Enum category, string content) => Log(LogLevel.Trace, category, content);
    public void LogTrace(Enum category, string format, params object[] args) => Log(LogLevel.Trace, category, format, args);

    public void Dispose()
    {
        _configuration.Behaviour?.Dispose();
    }
}
