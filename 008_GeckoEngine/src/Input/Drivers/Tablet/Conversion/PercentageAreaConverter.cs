/*
 * Converts edges given as fractions of the digitizer into an area in its physical units, centred
 * between the edges. With Width 200, left 0.25 and right 0.75, the width is 100 and x is 50 + 50 =
 * 100.
 */
using System.Numerics;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public class PercentageAreaConverter : IAreaConverter
{
    public string DriversUsedIn => "Huion, Gaomon v1";

    public string TopName => "Up";
    public string LeftName => "Left";
    public string BottomName => "Down";
    public string RightName => "Right";
    
    public Area Convert(DigitizerSpecifications digitizer, float up, float left, float down, float right)
    {
        float width = (right - left) * digitizer.Width;
        float height = (down - up) * digitizer.Height;
        float x = width / 2 + left * digitizer.Width;
        float y = height / 2 + up * digitizer.Height;
        
        return new Area(width, height, new Vector2(x, y));
    }
}
