using osu.Configuration;
using osu.Helpers;
using Xunit;

namespace RetroGecko.Tests.Client.Screens;

[Collection("Client statics")]
public class SeasonalTests
{
    /// <summary>
    /// The client is built from an April Fools branch; the jokes still need both seasonal settings on.
    /// </summary>
    [Fact]
    public void AprilFoolsOfTheBranchNeedsBothSeasonalSettings()
    {
        try
        {
            ConfigManager.gSeasonalEnabled = ConfigManager.gSeasonalJokesEnabled = true;
            Assert.True(SeasonalHelper.IsAprilFools);

            ConfigManager.gSeasonalJokesEnabled = false;
            Assert.False(SeasonalHelper.IsAprilFools);

            ConfigManager.gSeasonalEnabled = false;
            ConfigManager.gSeasonalJokesEnabled = true;
            Assert.False(SeasonalHelper.IsAprilFools);
        }
        finally
        {
            ConfigManager.gSeasonalEnabled = ConfigManager.gSeasonalJokesEnabled = true;
        }
    }
}
