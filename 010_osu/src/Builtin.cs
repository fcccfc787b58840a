/// <summary>
/// Exposes a single static long, CompileTime, readable by other code.
/// </summary>
internal static class Builtin
{
    public static long CompileTime = 639015070185922218L;
}
