/*
 * Exposes game state and actions to plugins through IGameInterface by reading the game's static
 * managers. Properties read live values on each access: audio and frame timing, the logged-in
 * user, the current beatmap and the multiplayer match. The user, beatmap and match are copied into
 * SDK data types. Actions forward to the notification, GUI, input, editor-extension, scheduler,
 * lobby, spectating and difficulty-calculation systems. GameplayState combines flags read from
 * several independent sources.
 */
using System;
using GeckoEngine;
using GeckoEngine.Gui.Components;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Audio;
using osu.Constants;
using osu.GameModes.Edit;
using osu.GameModes.Edit.Extensions;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.Graphics.Notifications;
using osu.Gui.Components;
using osu.Input;
using osu.Jobs;
using osu.Online;
using RetroGecko.PluginSdk;
using RetroGecko.PluginSdk.Data;
using RetroGecko.PluginSdk.Editor;
using RetroGecko.PluginSdk.Gameplay;
using RetroGecko.PluginSdk.Gui;
using GeckoEngine.Input;
using osu_common;

namespace osu.PluginSupport;

public class OsuGameInterface : IGameInterface
{
    private readonly GameBase _game;

    private OsuEditorInterface _editor;
    private OsuPlayerInterface _player;

    /// <summary>
    /// Explicit implementation, so the Game is reachable only through an IGameInterface reference.
    /// </summary>
    Game IGameInterface.Game => _game;

    public OsuGameInterface(GameBase game)
    {
        _game = game;
    }

    #region Audio
    public int AudioTime => AudioEngine.Time;
    public int AudioLength => AudioEngine.AudioLength;
    public bool AudioKiai => AudioEngine.KiaiEnabled;
    public bool AudioPaused => AudioEngine.Paused;
    public AudioVelocity AudioVelocity => AudioEngine.Velocity;
    #endregion

    /// <summary>
    /// Milliseconds elapsed since the previous frame, taken from the game's current GameTime.
    /// </summary>
    public double DeltaTime => _game.GameTime.ElapsedGameTime.TotalMilliseconds;

    public double SixtyFramesPerSecondLength => GameBase.SixtyFramesPerSecondLength;

    public bool SixtyFramesPerSecondFrame => GameBase.SixtyFramesPerSecondFrame;

    #region Current Info
    public UserInformation? CurrentUser
    {
        get
        {
            // Null when not logged in, when there is no user object, or when the id is 0 or
            // negative.
            if (!GameBase.HasLogin || GameBase.User == null || GameBase.User.Id < 1)
                return null;

            osu.Online.Drawable.User user = GameBase.User;
            return new UserInformation
            {
                Username = user.Name,
                Id = user.Id,
                Accuracy = user.Accuracy,
                Level = user.Level,
                PlayCount = user.PlayCount,
                Rank = user.Rank,
                RankedScore = (ulong)user.RankedScore,
                TotalScore = (ulong)user.TotalScore
            };
        }
    }

    public BeatmapInformation CurrentBeatmap
    {
        get
        {
            Beatmap? beatmap = BeatmapManager.Current;
            // With no beatmap selected, callers get the default value instead of a filled record.
            if (beatmap == null)
                return default;


            return new BeatmapInformation
            {
                Artist = beatmap.Artist,
                ArtistUnicode = beatmap.ArtistUnicode,
                Title = beatmap.Title,
                TitleUnicode = beatmap.TitleUnicode,
                BeatmapChecksum = beatmap.BeatmapChecksum,
                Version = beatmap.Version,
                ContainingFolder = beatmap.ContainingFolder,
                Filename = beatmap.Filename,
                BeatmapId = beatmap.BeatmapId,
                BeatmapSetId = beatmap.BeatmapSetId,
                DifficultyStars = beatmap.DifficultyStars,
                DifficultyStarsEyup = beatmap.DifficultyEyupStars
            };
        }
    }
    public MatchState? CurrentMultiplayerMatch
    {
        get
        {
            // Null outside a multiplayer match; PlayersInMatch comes from slotUsedCount and
            // TotalSlots from slotOpenCount.
            if (MatchSetup.Match == null)
                return null;

            ClientSideMatch match = MatchSetup.Match;
            return new MatchState
            {
                Id = match.matchId,
                Name = match.gameName,
                Password = match.gamePassword,
                PlayersInMatch = match.slotUsedCount,
                TotalSlots = match.slotOpenCount,
            };
        }
    }
    #endregion

    #region Actions

    public void Notify(string text, int durationMs = 5000)
    {
        // Every plugin notification uses dark magenta and lasts 5000 ms unless a duration is
        // given.
        NotificationManager.ShowMessage(text, Color.DarkMagenta, durationMs);
    }

    public void ShowWindow(PluginWindow window)
    {
        _game.Gui.AddWindow(new PluginWindowComponent(window));
    }

    #endregion

    public string GameName => General.ZALLEVAN_BUILD_NAME;
    /// <summary>
    /// Both are enum names: ActiveRuleset from the player's ruleset, Mode from the game's current
    /// mode.
    /// </summary>
    public string ActiveRuleset => Player.Mode.ToString();
    public string Mode => GameBase.Mode.ToString();

    public GameplayState GameplayState
    {
        get
        {
            // Each flag is tested separately, so several can combine: a paused multiplayer game in
            // Play mode gives Playing | Paused | Multiplayer.
            GameplayState state = GameplayState.None;

            if (GameBase.Mode == OsuModes.Play)
                state |= GameplayState.Playing;

            if (Player.Paused)
                state |= GameplayState.Paused;

            if (EventManager.BreakMode)
                state |= GameplayState.Break;

            // Multiplayer is set for map selection and ready-to-play as well as active play.
            if (Lobby.Status is LobbyStatus.Playing or LobbyStatus.ReadyToPlay or LobbyStatus.MapSelect)
                state |= GameplayState.Multiplayer;

            return state;
        }
    }

    public void RegisterInputDriver(InputDriver driver)
    {
        _game.Logger.LogInfo(GeckoCategory.GeckoEngine, $"Plugin registering InputDriver {driver.GetType().FullName}");
        InputManager.RegisterDriver(driver);
    }

    public void RegisterEditorPlugin(EditorPlugin plugin)
    {
        EditorExtensions.Extensions.Add(new PluginEditorExtension(plugin));
    }

    #region Thread scheduling

    public void Schedule(Action action)
    {
        GameBase.Scheduler.Add(action);
    }

    public void Schedule(Action action, int timeUntilRun)
    {
        GameBase.Scheduler.Add(action, timeUntilRun);
    }

    public void ScheduleRepeating(Action action, int timeUntilRun)
    {
        // The same delayed Add as above, with its third argument set to true.
        GameBase.Scheduler.Add(action, timeUntilRun, true);
    }

    #endregion

    public void JoinMultiplayerLobby(int id, string password) => Lobby.JoinMatch(id, password);

    public void SpectateUser(int id)
    {
        osu.Online.Drawable.User? user = BanchoClient.GetUserById(id);
        // An id that BanchoClient cannot resolve does nothing and reports nothing.
        if (user == null)
            return;

        StreamingManager.StartSpectating(user);
    }

    public bool ScheduleStarCalculation(BeatmapInformation info)
    {
        // Looks up by id first and falls back to the checksum; returns false when neither finds a
        // beatmap.
        Beatmap? beatmap = BeatmapManager.GetBeatmapById(info.BeatmapId)
                           ?? BeatmapManager.GetBeatmapByChecksum(info.BeatmapChecksum);
        if (beatmap == null)
            return false;
        
        // The cached rating is invalidated before queuing, and the job runs for the current
        // ruleset with no mods.
        beatmap.InvalidateStarRating();
        DifficultyCalculator.ScheduleJobForMap(beatmap, Player.Mode, Mods.None);
        return true;
    }
}
