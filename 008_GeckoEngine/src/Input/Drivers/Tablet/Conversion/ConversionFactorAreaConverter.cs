/*
 * Converts edges given in digitizer units into an area in the digitizer's physical units, using
 * MaxX / Width as the factor for both axes. With MaxX 1000 and Width 100 the factor is 10, so
 * edges left 100 and right 600 give width 50 centred at x = 25 + 10 = 35.
 */
using System.Numerics;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public class ConversionFactorAreaConverter : IAreaConverter
{
    public string DriversUsedIn => "Wacom, VEIKK";

    public string TopName => "Top";
    public string LeftName => "Left";
    public string BottomName => "Bottom";
    public string RightName => "Right";
    
    public Area Convert(DigitizerSpecifications digitizer, float top, float left, float bottom, float right)
    {
        float conversionFactor = digitizer.MaxX / digitizer.Width;
        
        float width = (right - left) / conversionFactor;
        float height = (bottom - top) / conversionFactor;
        
        float x = width / 2 + left / conversionFactor;
        float y = height / 2 + top / conversionFactor;

        return new Area(width, height, new Vector2(x, y));
    }
}
