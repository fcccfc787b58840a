/*
 * Converts a width, height and top-left corner given in digitizer units into an area in physical
 * units and moves the corner to the centre. X values are scaled by Width / MaxX and Y values by
 * Height / MaxY. The interface's top, left, bottom and right slots carry width, height, x and y.
 */
using System.Numerics;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Output;
using OpenTabletDriver.Plugin.Tablet;

namespace GeckoEngine.Input.Drivers.Tablet.Conversion;

public class GaomonV2AreaConverter : IAreaConverter
{
    public string DriversUsedIn => "Gaomon v2 (2024 or newer)";
    
    public string TopName => "Width";
    public string LeftName => "Height";
    public string BottomName => "X";
    public string RightName => "Y";

    public Area Convert(DigitizerSpecifications digitizer, float iWidth, float iHeight, float x, float y)
    {
        float width = iWidth / digitizer.MaxX * digitizer.Width;
        float height = iHeight / digitizer.MaxY * digitizer.Height;
        float xPos = x / digitizer.MaxX * digitizer.Width + width / 2;
        float yPos = y / digitizer.MaxY * digitizer.Height + height / 2;

        return new Area(width, height, new Vector2(xPos, yPos));
    }
}
