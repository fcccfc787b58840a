using osu.Localisation;
using Xunit;

namespace RetroGecko.Tests.Client;

[Collection("Client statics")]
public class LocalisationTests
{
    [Fact]
    public void EnglishDefaultsAreBuiltIn()
    {
        LocalisationManager.IsInitialised = false;
        LocalisationManager.CurrentLanguage = "en";

        Assert.Equal("Audio", LocalisationManager.GetString(OsuString.Options_TabAudio));
        Assert.Contains("{0}", LocalisationManager.GetString(OsuString.AIMapset_ConflictingTitle));
    }
}
