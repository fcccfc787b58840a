/*
 * Byte-sized events for Plugin.HandleEvent; later names alias earlier ones.
 */
namespace RetroGecko.PluginSdk;

public enum GameEvent : byte
{
    LoadComplete,
    SongChanged,
    ModeSwitched,

    AfterGameLoad = LoadComplete,
    SongChange = SongChanged,
    GameSceneChange = ModeSwitched
}
