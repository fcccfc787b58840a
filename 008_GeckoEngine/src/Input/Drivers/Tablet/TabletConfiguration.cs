/*
 * Tablet settings: the input area to map and the tip pressure threshold for a click.
 */
using OpenTabletDriver.Plugin;

namespace GeckoEngine.Input.Drivers.Tablet;

public class TabletConfiguration
{
    public required Area InputArea;
    public required float TipPressure;
}
