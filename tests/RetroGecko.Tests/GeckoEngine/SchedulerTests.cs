using System;
using System.Collections.Generic;
using System.Threading;
using GeckoEngine.Helpers;
using Xunit;

namespace RetroGecko.Tests.Engine;

public class SchedulerTests
{
    [Fact]
    public void UpdateRunsQueuedThenDueTimedTasksInOrder()
    {
        var scheduler = new Scheduler();
        var order = new List<string>();

        scheduler.Add(() => order.Add("late"), 40);
        scheduler.Add(() => order.Add("early"), 10);
        scheduler.Add(() => order.Add("cancelled"), 5).Cancel();
        scheduler.Add(() => order.Add("not due"), 5000);
        scheduler.Add(() => order.Add("queued"), forceScheduled: true);
        Assert.True(scheduler.Add(() => order.Add("at once")));

        Thread.Sleep(60);
        Assert.True(scheduler.Update());

        Assert.Equal(["at once", "queued", "early", "late"], order);
        Assert.False(scheduler.Update());
    }

    [Fact]
    public void TasksFromOtherThreadsWaitForUpdateAndAThrowingTaskStopsNoOther()
    {
        var scheduler = new Scheduler();
        var ran = new List<string>();

        bool ranAtOnce = true;
        var worker = new Thread(() => ranAtOnce = scheduler.Add(() => ran.Add("from worker")));
        worker.Start();
        worker.Join();
        Assert.False(ranAtOnce);
        scheduler.Add(() => throw new InvalidOperationException("task failed"), forceScheduled: true);
        scheduler.Add(() => ran.Add("after failure"), forceScheduled: true);
        Assert.Empty(ran);

        scheduler.Update();
        Assert.Equal(["from worker", "after failure"], ran);
    }

    [Fact]
    public void RepeatingTasksRunEachIntervalUntilCancelled()
    {
        var scheduler = new Scheduler();
        int runs = 0;
        ScheduledDelegate repeating = scheduler.Add(() => runs++, 10, repeat: true);

        Thread.Sleep(35);
        scheduler.Update();
        Assert.True(runs >= 2, $"ran {runs} times");

        repeating.Cancel();
        int before = runs;
        Thread.Sleep(25);
        scheduler.Update();
        Assert.Equal(before, runs);
    }
}
