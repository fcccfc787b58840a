/*
 * Reports an exception by writing one error entry, with the feedback and the exception's full
 * text, to the Notification log category, and does nothing else.
 */
using System;
using NotEnoughLogs;

namespace GeckoEngine.Helpers.Exceptions;

public class LoggingErrorSubmissionHandler : IErrorSubmissionHandler
{
    private readonly Logger _logger;

    public LoggingErrorSubmissionHandler(Logger logger)
    {
        _logger = logger;
    }

    public void Submit(Exception e, string feedback = "")
    {
        _logger.LogError(GeckoCategory.Notification, $"Reported exception (feedback: {feedback}): {e}");
    }
}
