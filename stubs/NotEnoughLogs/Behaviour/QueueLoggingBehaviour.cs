// Stand-in for the NotEnoughLogs library: lines are queued and written in order by one background
// thread, so logging never waits on a slow sink. Dispose writes what is left before it returns.
using System.Collections.Concurrent;
using System.Threading;

namespace NotEnoughLogs.Behaviour;

public class QueueLoggingBehaviour : LoggingBehaviour
{
    private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
    private readonly Thread _thread;

    public QueueLoggingBehaviour()
    {
        _thread = new Thread(() =>
        {
            foreach (Action write in _queue.GetConsumingEnumerable())
                write();
        }) { IsBackground = true, Name = "Logging queue" };
        _thread.Start();
    }

    public override void Write(Action write)
    {
        if (_queue.IsAddingCompleted)
        {
            write();
            return;
        }

        _queue.Add(write);
    }

    public override void Dispose()
    {
        _queue.CompleteAdding();
        _thread.Join();
    }
}
