/*
 * Sends the client's error reports to the web host: the exception's type, the user's words and the stack trace
 * (the engine's ErrorReport), with the user name and the build, posted as a form to /web/osu-error.php on a
 * thread of its own. The report is written to the game's log as well; a report that cannot be sent is logged.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Threading;
using GeckoEngine;
using GeckoEngine.Helpers.Exceptions;
using osu.Configuration;
using osu.Constants;

namespace osu.Helpers
{
    internal static class ErrorSubmissionHandler
    {
        internal static void Submit(Exception e, string feedback = "")
        {
            ErrorReport report = new ErrorReport(e, feedback);
            GameBase.Instance?.Logger.LogError(GeckoCategory.Notification, $"Reported exception (feedback: {feedback}): {e}");

            NameValueCollection form = new NameValueCollection
            {
                { "u", ConfigManager.sUsername.Value }, { "v", General.BUILD_NAME }, { "t", report.ExceptionType },
                { "f", report.Feedback ?? string.Empty }, { "s", report.StackTrace }
            };
            new Thread(() =>
            {
                try
                {
                    using (WebClient client = new WebClient())
                        client.UploadValues(ConfigManager.sWebHost + "/web/osu-error.php", form);
                }
                catch (WebException we)
                {
                    GameBase.Instance?.Logger.LogWarning(GeckoCategory.Notification, $"The error report could not be sent: {we.Message}");
                }
            }) { IsBackground = true }.Start();
        }
    }
}
