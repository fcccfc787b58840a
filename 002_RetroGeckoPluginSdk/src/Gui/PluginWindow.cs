/*
 * Base for ImGui windows passed to ShowWindow; subclasses supply Title and Layout, and optionally
 * Flags and first-layout setup.
 */
using Hexa.NET.ImGui;

namespace RetroGecko.PluginSdk.Gui;

public abstract class PluginWindow(IGameInterface game)
{
    public readonly IGameInterface Game = game;

    public abstract string Title { get; }
    public virtual ImGuiWindowFlags Flags => ImGuiWindowFlags.None;

    public virtual void BeforeFirstLayout() { }

    public abstract void Layout();
}
