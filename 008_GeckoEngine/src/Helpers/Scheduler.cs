using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace GeckoEngine.Helpers;

public class ScheduledDelegate : IComparable<ScheduledDelegate>
{
    public readonly Action Task;
    public long WaitTime;
    public readonly int RepeatInterval;

    public bool Cancelled { get; private set; }

    public ScheduledDelegate(Action task, long waitTime, int repeatInterval = 0)
    {
        WaitTime = waitTime;
        RepeatInterval = repeatInterval;
        Task = task;
    }

    public int CompareTo(ScheduledDelegate other)
    {
        if (WaitTime != other.WaitTime)
            return WaitTime.CompareTo(other.WaitTime);

        return -1;
    }

    public void Cancel()
    {
        Cancelled = true;
    }
}

public sealed class Scheduler
{
    private readonly int _mainThreadId;

    private readonly ConcurrentQueue<Action> _schedulerQueue = new ConcurrentQueue<Action>();
    private readonly List<ScheduledDelegate> _timedTasks = new List<ScheduledDelegate>();
    private readonly Stopwatch _stopwatch = new Stopwatch();

    public Scheduler()
    {
        _mainThreadId = Environment.CurrentManagedThreadId;
        _stopwatch.Start();
    }

    private bool IsMainThread => Environment.CurrentManagedThreadId == _mainThreadId;

    private void UpdateTimedTasks()
    {
        long timeSinceStart = _stopwatch.ElapsedMilliseconds;
        while (_timedTasks.Count != 0)
        {
            ScheduledDelegate sd = _timedTasks.First();

            if (sd.WaitTime > timeSinceStart)
                break;

            _timedTasks.RemoveAt(0);
            if (sd.Cancelled)
                continue;

            _schedulerQueue.Enqueue(sd.Task);

            if (sd.RepeatInterval > 0)
            {
                if (_timedTasks.Count < 1000)
                {
                    sd.WaitTime += sd.RepeatInterval;
                }
                else
                {
                    // If we're getting overwhelmed with scheduled tasks, we need a more relaxed execution rate.
                    sd.WaitTime = _stopwatch.ElapsedMilliseconds + sd.RepeatInterval;
                }

                _timedTasks.AddInPlace(sd);
            }
        }
    }

    /// <summary>
    /// Updates this scheduler. During execution of this method, it is guaranteed that no other tasks are running.
    /// </summary>
    /// <returns>Whether any tasks were executed.</returns>
    public bool Update()
    {
        UpdateTimedTasks();

        if (_schedulerQueue.IsEmpty)
            return false;

        while (_schedulerQueue.TryDequeue(out Action task))
        {
            try
            {
                task();
            }
            catch (Exception e)
            {
                Console.WriteLine($"Exception in scheduled delegate: {e}");
            }
        }

        return true;
    }

    /// <summary>
    /// Adds a work item to be scheduled.
    /// </summary>
    /// <param name="task">The work item to be scheduled.</param>
    /// <param name="forceScheduled">Whether to force this item to run on the update loop, else it may be run synchronously when this scheduler belongs to the main thread.</param>
    /// <returns>Whether the task has been run synchronously.</returns>
    public bool Add(Action task, bool forceScheduled = false)
    {
        if (!forceScheduled && IsMainThread)
        {
            task();
            return true;
        }

        _schedulerQueue.Enqueue(task);

        return false;
    }

    /// <summary>
    /// Adds the given task to be run after or on the specified time has elapsed. This must be run from the main
    /// scheduler thread.
    /// </summary>
    /// <param name="task">The delegate that will be invoked.</param>
    /// <param name="timeUntilRun">The amount of time, in milliseconds, until the delegate shall be invoked.</param>
    /// <param name="repeat">If <see langword="true"/>, the same delegate will be invoked repeatedly at a specified
    /// interval (where <paramref name="timeUntilRun"/> is the interval) until the returned <see cref="ScheduledDelegate"/>
    /// is cancelled.</param>
    /// <returns>The <see cref="ScheduledDelegate"/> object representing the time the delegate was added to the
    /// <see cref="Scheduler"/>.
    /// </returns>
    public ScheduledDelegate Add(Action task, int timeUntilRun, bool repeat = false)
    {
        ScheduledDelegate del = new ScheduledDelegate(task, _stopwatch.ElapsedMilliseconds + timeUntilRun,
            repeat ? timeUntilRun : 0);
        _timedTasks.AddInPlace(del);
        return del;
    }

    /// <summary>
    /// The client's name for <see cref="Add(Action, int, bool)"/>.
    /// </summary>
    public ScheduledDelegate AddDelayed(Action task, int timeUntilRun, bool repeat = false) => Add(task, timeUntilRun, repeat);
}
