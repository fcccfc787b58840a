/*
 * Editor events for EditorPlugin.HandleEvent; Saved shares MapSaved's value.
 */
namespace RetroGecko.PluginSdk.Editor;

public enum EditorEvent
{
    MapLoaded, MapSaved, Changed,

    Saved = MapSaved
}
