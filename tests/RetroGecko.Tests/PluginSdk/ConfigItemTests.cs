using System.Globalization;
using System.Threading;
using RetroGecko.PluginSdk.Config;
using Xunit;

namespace RetroGecko.Tests.PluginSdk;

public class ConfigItemTests
{
    [Fact]
    public void SavedValueReadsBackTheSameOnACommaLocale()
    {
        CultureInfo previous = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            ConfigItem<double> saved = 1.5;
            ConfigItem<double> loaded = new ConfigItem<double>();
            var entry = new PluginConfigEntry("example", "speed", loaded);

            entry.ConfigItem.SetValue(saved.ToString());

            Assert.Equal(1.5, loaded.Value);
            Assert.Equal("Plugin_example_speed", entry.Key);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = previous;
        }
    }
}
