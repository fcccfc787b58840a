using System.Globalization;
using System.Threading;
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

    [Fact]
    public void WithAnInvariantSystemCultureTheLanguageFallsBackToEnglish()
    {
        CultureInfo previous = Thread.CurrentThread.CurrentUICulture;
        try
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            LocalisationManager.IsInitialised = false;

            Assert.True(LocalisationManager.SetLanguage());
            Assert.Equal("en", LocalisationManager.CurrentLanguage);
            Assert.Equal("Audio", LocalisationManager.GetString(OsuString.Options_TabAudio));
        }
        finally
        {
            Thread.CurrentThread.CurrentUICulture = previous;
        }
    }
}
