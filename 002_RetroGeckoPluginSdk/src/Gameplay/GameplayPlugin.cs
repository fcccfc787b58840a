/*
 * Base for gameplay hooks returned by Plugin.CreateGameplayPlugin; every callback defaults to
 * doing nothing.
 */
namespace RetroGecko.PluginSdk.Gameplay;

public abstract class GameplayPlugin(IGameInterface game)
{
    protected readonly IGameInterface Game = game;

    public virtual void OnPlayerLoaded() { }

    public virtual void OnHit(HitType hitType, GameplayObjectType objectType) { }

    public virtual void OnPass(ScoreRank rank) { }

    public virtual void OnFail(int time) { }
}
