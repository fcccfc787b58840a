using System.Drawing;
using System.Linq;
using System.Reflection;
using mellerio;
using Xunit;

namespace RetroGecko.Tests.Mellerio;

public class ResourceStoreTests
{
    [Fact]
    public void EveryKeyReturnsAPlaceholderOfItsType()
    {
        PropertyInfo[] getters = typeof(ResourceStore).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
            .Where(p => p.PropertyType == typeof(Bitmap) || p.PropertyType == typeof(byte[])).ToArray();
        Assert.Equal(1895, getters.Length);

        foreach (PropertyInfo getter in getters)
        {
            object value = getter.GetValue(null);
            if (getter.PropertyType == typeof(Bitmap))
                Assert.Equal(new Size(1, 1), ((Bitmap)value).Size);
            else
                Assert.Empty((byte[])value);
        }

        // the client reads keys through the public ResourceManager
        Assert.IsType<byte[]>(ResourceStore.ResourceManager.GetObject("CrossMenuBarBackgroundFallbackD3D"));
    }
}
