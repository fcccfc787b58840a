/*
 * Shows on-screen notices through the game interface when the game reports events, and supplies a
 * gameplay plugin that does the same for fail, pass, hit and player-load callbacks.
 * CreateGameplayPlugin hands this plugin's Game to each new ExampleGameplayPlugin, so both types
 * send notices through one shared interface.
 */
using System;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Gameplay;

namespace RetroGecko.ExamplePlugin
{
    public class ExampleGameplayPlugin : GameplayPlugin
    {
        public ExampleGameplayPlugin(IGameInterface game) : base(game) { }
        
        public override void OnFail(int time)
        {
            // The time value is shown exactly as received, with no unit conversion.
            Game.Notify($"Failed at {time}", 5000);
        }

        public override void OnPass(ScoreRank rank)
        {
            Game.Notify($"Passed! {rank}", 5000);
        }

        public override void OnHit(HitType hitType, GameplayObjectType objectType)
        {
            // Passes 100 as the second argument, where every other notice in this file passes
            // 5000.
            Game.Notify($"{hitType} {objectType}", 100);
        }

        public override void OnPlayerLoaded()
        {
            Game.Notify($"Player loaded", 5000);
        }
    }
    
    public class RetroGeckoExamplePlugin : Plugin
    {
        public RetroGeckoExamplePlugin(IGameInterface game) : base(game) { }
        
        public override string PluginId => "example";
        public override string PluginName => "RetroGecko Example Plugin";
        public override string? PluginAuthor => "Example Author";
        public override int? PluginForumTopicId => 1290;

        public override Version PluginVersion => new Version(1, 0, 0);
        
        public override void OnLoad()
        {
            Console.WriteLine("RetroGecko Example Plugin loading...");
        }
        
        public override void HandleEvent(GameEvent type)
        {
            switch (type)
            {
                case GameEvent.AfterGameLoad:
                    Game.Notify("RetroGecko Example plugin loaded!", 5000);
                    break;
                case GameEvent.SongChange:
                    // The title is read from Game.CurrentBeatmap at the moment the event is
                    // handled.
                    Game.Notify($"Song changed! {Game.CurrentBeatmap.DisplayTitle}", 5000);
                    break;
                case GameEvent.GameSceneChange:
                    Game.Notify($"Mode changed! {Game.Mode}", 5000);
                    break;
                // Any GameEvent value not matched above lands here and is shown by its name.
                default:
                    Game.Notify($"Unknown event: {type}", 5000);
                    break;
            }
        }

        public override GameplayPlugin? CreateGameplayPlugin()
        {
            // Each call builds a new instance rather than reusing one.
            return new ExampleGameplayPlugin(Game);
        }
    }
}
