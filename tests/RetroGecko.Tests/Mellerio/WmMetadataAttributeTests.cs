using System;
using Xunit;

namespace RetroGecko.Tests.Mellerio;

public class WmMetadataAttributeTests
{
    [Fact]
    public void AttributeHoldsItsValueAsTheDeclaredType()
    {
        var track = new WmMetadataAttribute(3, "WM/TrackNumber\0", WmtAttributeType.WMT_TYPE_DWORD, "7");

        Assert.Equal("WM/TrackNumber", track.Name);
        Assert.Equal(7u, track.Value);
        Assert.Equal(7, (int)track);
        Assert.Equal("7", track.DisplayValue);
    }

    [Fact]
    public void CastToAnotherTypeIsRefused()
    {
        var title = new WmMetadataAttribute(0, "Title", WmtAttributeType.WMT_TYPE_STRING, " Song ");

        Assert.Equal("Song", (string)title);
        Assert.Throws<InvalidCastException>(() => (bool)title);
        Assert.Throws<InvalidCastException>(() => (ulong)title);
    }
}
