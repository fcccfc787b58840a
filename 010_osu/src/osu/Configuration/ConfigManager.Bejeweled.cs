/*
 * The Bejeweled minigame's settings.
 */
using osu.GameModes.Play.Rulesets.Bejeweled;

namespace osu.Configuration
{
    internal static partial class ConfigManager
    {
        internal static BejeweledGemCount sBejeweledGemCount = BejeweledGemCount.Seven;
        internal static BejeweledGameMode sBejeweledLeaderboardGameModePreference = BejeweledGameMode.Blitz;
        internal static BejeweledGemCount sBejeweledLeaderboardGemCountPreference = BejeweledGemCount.Seven;
        internal static BejeweledLeaderboardType sBejeweledLeaderboardPreference = BejeweledLeaderboardType.Local;
    }
}
