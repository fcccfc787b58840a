using System;
using System.Collections.Generic;
using System.IO;
using GeckoEngine;
using GeckoEngine.Helpers;
using GeckoEngine.Helpers.Exceptions;
using Microsoft.Xna.Framework;
using NotEnoughLogs;
using NotEnoughLogs.Sinks;
using Xunit;

namespace RetroGecko.Tests.Engine;

public class ErrorReportTests
{
    private class RecordingSink : ILoggerSink
    {
        public readonly List<(LogLevel Level, string Category, string Content)> Lines = [];

        public void Log(LogLevel level, string category, string content)
        {
            lock (Lines)
                Lines.Add((level, category, content));
        }
    }

    private class FailingGame : Game
    {
        protected override void Update(GameTime gameTime) => throw new InvalidDataException("bad frame");
    }

    [Fact]
    public void ReportCutsTheStackTraceAtTheGameLoop()
    {
        ErrorReport report = default;
        try
        {
            new FailingGame().Tick();
        }
        catch (Exception e)
        {
            report = new ErrorReport(e, "while playing");
        }

        Assert.Equal("System.IO.InvalidDataException", report.ExceptionType);
        Assert.Equal("while playing", report.Feedback);
        Assert.Contains("FailingGame.Update", report.StackTrace);
        Assert.DoesNotContain("Game.Tick", report.StackTrace);
        Assert.DoesNotContain(nameof(ReportCutsTheStackTraceAtTheGameLoop), report.StackTrace);
    }

    [Fact]
    public void StartupStepsAreTimedAndFailedTasksAreSubmitted()
    {
        var sink = new RecordingSink();
        using var logger = new Logger([sink], new LoggerConfiguration { MaxLevel = LogLevel.Trace });
        var startup = new StartupManager(logger, new LoggingErrorSubmissionHandler(logger));
        bool otherTaskRan = false;

        startup.Step("Loading skins");
        startup.AddTask(() => throw new IOException("disk full"));
        startup.AddTask(() => otherTaskRan = true);
        startup.WaitForTasks();
        startup.Dispose();

        Assert.True(otherTaskRan);
        Assert.Matches(@"^@\d+ms \(\+\d+ms\): Loading skins$", sink.Lines[0].Content);
        Assert.Contains(sink.Lines, l => l.Level == LogLevel.Critical && l.Content.StartsWith("Unhandled exception during startup task: System.IO.IOException: disk full"));
        Assert.Contains(sink.Lines, l => l.Level == LogLevel.Error && l.Category == nameof(GeckoCategory.Notification)
                                         && l.Content.StartsWith("Reported exception (feedback: unhandled during startup task): System.IO.IOException"));
        Assert.Matches(@"^Startup completed in \d+ms\.$", sink.Lines[^1].Content);
    }
}
