/*
 * Times and logs startup phases and runs startup work in parallel. The total stopwatch runs from
 * construction until Dispose, and the delta stopwatch restarts at each Step, so every log line
 * shows time since start and since the previous step. Tasks added with AddTask run immediately and
 * are gathered until WaitForTasks blocks on all of them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using GeckoEngine.Helpers.Exceptions;
using NotEnoughLogs;

namespace GeckoEngine.Helpers;

public class StartupManager : IDisposable
{
    private readonly Logger _logger;
    private readonly IErrorSubmissionHandler _errorSubmission;
    private readonly Stopwatch _stopwatch = new Stopwatch();
    private readonly Stopwatch _delta = new Stopwatch();
    private readonly List<Task> _tasks = new List<Task>();
    
    public StartupManager(Logger logger, IErrorSubmissionHandler errorSubmission)
    {
        _logger = logger;
        _errorSubmission = errorSubmission;
        _stopwatch.Start();
        _delta.Start();
    }
    
    public void AddTask(Task task)
    {
        // Start is called here, so the task must not have been started already, or Task.Start
        // throws InvalidOperationException.
        task.Start();
        _tasks.Add(task);
    }
    
    public void AddTask(Action action)
    {
        Task t = new Task(() =>
        {
            // The exception is logged and submitted inside the task, so the task completes
            // normally and WaitForTasks never rethrows it.
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                _logger.LogCritical(GeckoCategory.Startup, $"Unhandled exception during startup task: {e}");
                _errorSubmission.Submit(e, "unhandled during startup task");
            }
        });
        AddTask(t);
    }
    
    public void WaitForTasks()
    {
        Step("Waiting for startup tasks to finish...");
        // Clearing after the wait means a later call waits only for tasks added since.
        Task.WhenAll(_tasks).Wait();
        _tasks.Clear();
    }
    
    public void Step(string step)
    {
        // For example, a step at 120ms after one at 100ms logs "@120ms (+20ms): ...". The restart
        // makes the next delta count from here.
        _logger.LogInfo(GeckoCategory.Startup, "@{0}ms (+{1}ms): {2}", _stopwatch.ElapsedMilliseconds, _delta.ElapsedMilliseconds, step);
        _delta.Restart();
    }
    
    public void Dispose()
    {
        _stopwatch.Stop();
        _delta.Stop();
        _logger.LogInfo(GeckoCategory.Startup, "Startup completed in {0}ms.", _stopwatch.ElapsedMilliseconds);
    }
}
