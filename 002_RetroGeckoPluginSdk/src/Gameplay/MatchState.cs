/*
 * Multiplayer match data: id, name, password, slots and player count.
 */
namespace RetroGecko.PluginSdk.Gameplay;

public struct MatchState
{
    public int Id;
    public string Name;
    public string Password;
    public int TotalSlots;
    public int PlayersInMatch;
}
