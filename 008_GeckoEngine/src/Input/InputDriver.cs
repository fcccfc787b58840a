/*
 * Base for input drivers. Each driver reports the input kinds it supplies, whether it is active,
 * and a priority that defaults to 0. The cursor, button and scroll members throw
 * InputTypeNotSupportedException unless a driver overrides them.
 */
using System.Numerics;
using GeckoEngine.Input.Drivers;

namespace GeckoEngine.Input;

public abstract class InputDriver : IDisposable
{
    public virtual sbyte Priority => 0;

    public abstract InputType Type { get; }

    public abstract bool IsActive { get; }
    
    public virtual bool Initialize() => true;

    public virtual void Poll() { }
    
    public virtual Vector2 CursorPosition =>
        throw new InputTypeNotSupportedException();

    public virtual MouseButtonState ButtonState =>
        throw new InputTypeNotSupportedException();

    public virtual float ScrollDelta =>
        throw new InputTypeNotSupportedException();

    public virtual void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}

public class InputTypeNotSupportedException() 
    : Exception("This input handler does not support this input type.");
