/*
 * Collects Trace output into a locked list, which GetPendingMessages hands over as a copy and then
 * empties, so each line is returned once. Write and WriteLine both store the message as its own
 * line and ignore null. Fail stores an ASSERT line with the current stack trace and the detail if
 * one is given, prints it to the console, and calls Debugger.Break.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace osu.Logging;

/// <summary>
/// A basic class for intercepting and processing Trace messages into usable lines.
/// </summary>
internal class OsuTraceListener : TraceListener
{
    private List<string> pendingLines = [];

    public override void Write(string message)
    {
        if (message == null) return;

        lock (pendingLines)
            pendingLines.Add(message);
    }

    public override void WriteLine(string message)
    {
        if (message == null) return;

        lock (pendingLines)
            pendingLines.Add(message);
    }

    internal IEnumerable<string> GetPendingMessages()
    {
        lock (pendingLines)
        {
            // The copy is made under the lock so the caller can iterate it while writers keep
            // adding.
            var retval = new List<string>(pendingLines);
            pendingLines.Clear();

            return retval;
        }
    }

    public override void Fail(string message)
    {
        Fail(message, null);
    }

    public override void Fail(string message, string? detailMessage)
    {
        lock (pendingLines)
        {
            var consoleMessage = $"ASSERT: {message}\n{new StackTrace()}";

            pendingLines.Add(consoleMessage);
            if (detailMessage != null)
                pendingLines.Add(detailMessage);

            Console.WriteLine(consoleMessage);
            Debugger.Break();
        }
    }
}
