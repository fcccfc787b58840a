/*
 * Byte-sized result ranks, best first, passed to GameplayPlugin.OnPass.
 */
namespace RetroGecko.PluginSdk.Gameplay;

public enum ScoreRank : byte
{
    SS, S, A, B, C, D
}
