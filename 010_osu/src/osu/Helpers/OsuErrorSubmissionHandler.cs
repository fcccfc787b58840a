/*
 * Implements the engine's error submission interface by passing the exception and feedback text
 * unchanged to ErrorSubmissionHandler.Submit.
 */
using GeckoEngine.Helpers.Exceptions;
using System;

namespace osu.Helpers
{
    public class OsuErrorSubmissionHandler : IErrorSubmissionHandler
    {
        public void Submit(Exception e, string feedback = "")
        {
            ErrorSubmissionHandler.Submit(e, feedback);
        }
    }
}
