/*
 * Absolute output mode that sends tablet positions to the given pointer, with area clipping on and
 * area limiting off.
 */
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Platform.Pointer;

namespace GeckoEngine.Input.Drivers.Tablet;

public class AbsoluteTabletMode : AbsoluteOutputMode
{
    public AbsoluteTabletMode(IAbsolutePointer pointer)
    {
        Pointer = pointer;
        AreaClipping = true;
        AreaLimiting = false;
    }

    public override IAbsolutePointer Pointer { get; set; }
}
