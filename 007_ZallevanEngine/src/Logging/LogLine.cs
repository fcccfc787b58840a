namespace Zallevan.Engine.Logging
{
    public class LogLine
    {
        public LogLine(string message, LoggingTarget target, LogLevel level = LogLevel.Verbose)
        {
            Message = message;
            Target = target;
            Level = level;
        }

        public string Message { get; }
        public LoggingTarget Target { get; }
        public LogLevel Level { get; }
    }
}
