namespace Zallevan.Engine.Graphics.Font.Renderers.FontStash;

/// <summary>
/// Reinterprets the bits of one value type as another of the same size (the framework's Unsafe.BitCast is newer than net48).
/// </summary>
internal static class Unsafe
{
    public static unsafe TTo BitCast<TFrom, TTo>(TFrom source) where TFrom : unmanaged where TTo : unmanaged
    {
        if (sizeof(TFrom) != sizeof(TTo))
            throw new System.NotSupportedException();

        return *(TTo*)&source;
    }
}
