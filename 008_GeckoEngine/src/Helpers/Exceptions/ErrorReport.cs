/*
 * Captures an exception as three strings: its runtime type name, caller feedback, and a shortened
 * copy of its full text. Line by line, the text is cut at the first line naming the game's Tick
 * frame, or on Android the end-of-managed marker. That line and everything after it are dropped,
 * and each kept line has its trailing carriage return removed.
 */
using System;
using System.Text;

namespace GeckoEngine.Helpers.Exceptions;

public struct ErrorReport
{
    public readonly string ExceptionType;
    public readonly string Feedback;
    public readonly string StackTrace;

    public ErrorReport(Exception e, string feedback = "")
    {
        ExceptionType = e.GetType().ToString();

        StringBuilder sb = new StringBuilder();

        foreach (string s in e.ToString().Split('\n'))
        {
            if (s.Contains("Microsoft.Xna.Framework.Game.Tick")
                || OperatingSystem.IsAndroid() && s.Contains("--- End of managed "))
                break;
            sb.AppendLine(s.Trim('\r'));
        }

        StackTrace = sb.ToString();
        Feedback = feedback;
    }
}
