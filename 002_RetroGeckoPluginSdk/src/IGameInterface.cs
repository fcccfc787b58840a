/*
 * Defines what the host exposes to plugins: audio timing and state, frame timing, the current
 * user, beatmap and match, and actions to notify, open windows, register input drivers and editor
 * plugins, schedule work, and join or spectate. AudioVelocity bundles two aim values with a total
 * velocity.
 */
using System;
using GeckoEngine.Input;
using Microsoft.Xna.Framework;
using RetroGecko.PluginSdk.Data;
using RetroGecko.PluginSdk.Editor;
using RetroGecko.PluginSdk.Gameplay;
using RetroGecko.PluginSdk.Gui;

namespace RetroGecko.PluginSdk;

public struct AudioVelocity
{
    public float LeftAim;
    public float RightAim;
    public int TotalVelocity;
}

public interface IGameInterface
{
    int AudioTime { get; }
    int AudioLength { get; }
    
    bool AudioKiai { get; }
    bool AudioPaused { get; }

    AudioVelocity AudioVelocity { get; }

    double DeltaTime { get; }
    double SixtyFramesPerSecondLength { get; }
    bool SixtyFramesPerSecondFrame { get; }
    /// <summary>
    /// Nullable, unlike CurrentBeatmap, so callers must check HasValue before reading it.
    /// </summary>
    UserInformation? CurrentUser { get; }
    BeatmapInformation CurrentBeatmap { get; }
    MatchState? CurrentMultiplayerMatch { get; }

    /// <summary>
    /// The duration is in milliseconds; the default of 5000 is five seconds.
    /// </summary>
    void Notify(string text, int durationMs = 5000);
    void ShowWindow(PluginWindow window);

    string GameName { get; }

    string ActiveRuleset { get; }
    string Mode { get; }

    GameplayState GameplayState { get; }

    // Game is core stuff and should not be used by plugins
    Game Game { get; }

    void RegisterInputDriver(InputDriver driver);

    void RegisterEditorPlugin(EditorPlugin plugin);

    void Schedule(Action action);

    void Schedule(Action action, int timeUntilRun);
    
    void ScheduleRepeating(Action action, int timeUntilRun);

    void JoinMultiplayerLobby(int id, string password);

    void SpectateUser(int id);
    
    bool ScheduleStarCalculation(BeatmapInformation info);
}
