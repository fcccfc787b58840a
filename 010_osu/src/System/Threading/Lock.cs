/*
 * System.Threading.Lock, which .NET Framework lacks: a lock object whose scope is left on Dispose.
 */
namespace System.Threading
{
    internal sealed class Lock
    {
        public Scope EnterScope()
        {
            Monitor.Enter(this);
            return new Scope(this);
        }

        public readonly struct Scope : IDisposable
        {
            private readonly Lock owner;

            internal Scope(Lock owner) => this.owner = owner;

            public void Dispose() => Monitor.Exit(owner);
        }
    }
}
