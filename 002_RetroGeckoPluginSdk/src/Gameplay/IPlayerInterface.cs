namespace RetroGecko.PluginSdk.Gameplay;

/// <summary>
/// Handle on the running player, implemented by the game.
/// </summary>
public interface IPlayerInterface
{
}
