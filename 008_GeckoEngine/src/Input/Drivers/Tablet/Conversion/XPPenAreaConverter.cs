/*
 * Converts a width, height and top-left corner by dividing each by the same constant, without
 * using the digitizer, then moves the corner to the centre. A w of 393.7 at x 0 gives width 100
 * centred at 50.
 */
using System.Numerics;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public class XPPenAreaConverter : IAreaConverter
{
    public string DriversUsedIn => "XPPen";

    public string TopName => "W";
    public string LeftName => "H";
    public string BottomName => "X";
    public string RightName => "Y";
    
    public Area Convert(DigitizerSpecifications digitizer, float w, float h, float x, float y)
    {
        float width = w / 3.937f;
        float height = h / 3.937f;
        float xPos = width / 2 + x / 3.937f;
        float yPos = height / 2 + y / 3.937f;
        return new Area(width, height, new Vector2(xPos, yPos));
    }
}
