/*
 * Base for plugins: subclasses give identity and version, may override Update, OnLoad and
 * HandleEvent, and may return a GameplayPlugin, which by default is null.
 */
using System;
using RetroGecko.PluginSdk.Gameplay;

namespace RetroGecko.PluginSdk;

public abstract class Plugin(IGameInterface game) : IDisposable
{
    protected readonly IGameInterface Game = game;
    public abstract string PluginId { get; }
    public abstract string PluginName { get; }
    public abstract string PluginAuthor { get; }

    public virtual int PluginForumId => 23;
    
    public abstract int? PluginForumTopicId { get; }
    public abstract Version PluginVersion { get; }

    public virtual void Update() { }

    public virtual void OnLoad() { }

    public virtual void HandleEvent(GameEvent type) { }

    public virtual GameplayPlugin CreateGameplayPlugin() => null;
    
    /// <summary>
    /// Overrides should call base.Dispose so finalization stays suppressed.
    /// </summary>
    public virtual void Dispose()
    {
        GC.SuppressFinalize(this);
    }
}
