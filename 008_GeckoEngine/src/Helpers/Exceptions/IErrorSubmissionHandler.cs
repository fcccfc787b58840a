/*
 * Submits an exception, with optional feedback text that defaults to empty.
 */
namespace GeckoEngine.Helpers.Exceptions;

public interface IErrorSubmissionHandler
{
    void Submit(Exception e, string feedback = "");
}
