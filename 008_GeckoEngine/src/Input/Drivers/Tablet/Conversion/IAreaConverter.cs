/*
 * Converts four tablet area edges, labelled per driver by the name properties, into an
 * OpenTabletDriver Area for a given digitizer.
 */
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public interface IAreaConverter
{
    public string DriversUsedIn { get; }
        string TopName { get; }
        string LeftName { get; }
        string BottomName { get; }
        string RightName { get; }

        Area Convert(DigitizerSpecifications digitizer, float top, float left, float bottom, float right);
}
