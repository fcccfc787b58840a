/*
 * Base for editor extensions that keeps the game interface, leaves Update and HandleEvent as
 * no-ops, and requires a name and window.
 */
using RetroGecko.PluginSdk.Gui;

namespace RetroGecko.PluginSdk.Editor;

public abstract class EditorPlugin(IGameInterface game)
{
    public readonly IGameInterface Game = game;
    public abstract string ExtensionName { get; }

    public virtual void Update() { }
    
    public virtual void HandleEvent(EditorEvent type) { }

    public abstract PluginWindow OpenExtensionWindow();
}
