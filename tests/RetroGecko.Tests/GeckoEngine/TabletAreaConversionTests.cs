using System.Linq;
using GeckoEngine.Input.Drivers.Tablet.Conversion;
using OpenTabletDriver.Plugin;
using OpenTabletDriver.Plugin.Tablet;
using Xunit;

namespace RetroGecko.Tests.Engine;

public class TabletAreaConversionTests
{
    // A 152 x 95 mm tablet with 100 device units per millimetre.
    private static readonly DigitizerSpecifications Digitizer = new() { Width = 152, Height = 95, MaxX = 15200, MaxY = 9500 };

    [Theory]
    [InlineData("Wacom, VEIKK", 2375f, 3800f, 7125f, 11400f)] // top, left, bottom, right in device units
    [InlineData("Huion, Gaomon v1", 0.25f, 0.25f, 0.75f, 0.75f)] // up, left, down, right as fractions
    [InlineData("Gaomon v2 (2024 or newer)", 7600f, 4750f, 3800f, 2375f)] // width, height, x, y in device units
    [InlineData("XPPen", 299.212f, 187.0075f, 149.606f, 93.50375f)] // w, h, x, y at 3.937 units per mm
    public void EachVendorsAreaConvertsToTheSameCentredHalfArea(string drivers, float a, float b, float c, float d)
    {
        IAreaConverter converter = AreaConversionHelper.Converters.Single(conv => conv.DriversUsedIn == drivers);

        Area area = converter.Convert(Digitizer, a, b, c, d);

        Assert.Equal(76f, area.Width, 2);
        Assert.Equal(47.5f, area.Height, 2);
        Assert.Equal(76f, area.Position.X, 2);
        Assert.Equal(47.5f, area.Position.Y, 2);
    }

    [Fact]
    public void TheHelperFindsEveryConverterOnce()
    {
        Assert.Equal(4, AreaConversionHelper.Converters.Select(c => c.GetType()).Distinct().Count());
    }
}
