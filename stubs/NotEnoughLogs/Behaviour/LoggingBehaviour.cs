// Stand-in for the NotEnoughLogs library: how a logger hands its lines to the sinks.
namespace NotEnoughLogs.Behaviour;

public abstract class LoggingBehaviour : IDisposable
{
    public abstract void Write(Action write);

    public virtual void Dispose()
    {
    }
}
