/*
 * Gives plugins an IPlayerInterface object that holds a reference to one Player.
 */
using osu.GameModes.Play;
using RetroGecko.PluginSdk.Gameplay;

namespace osu.PluginSupport;

public class OsuPlayerInterface : IPlayerInterface
{
    private readonly Player _player;

    internal OsuPlayerInterface(Player player)
    {
        _player = player;
    }
}
