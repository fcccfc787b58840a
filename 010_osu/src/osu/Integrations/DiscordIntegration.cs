/*
 * Publishes the game's current screen, beatmap and user to Discord Rich Presence. Initialize
 * creates the RPC client and schedules UpdatePresence once right away and then every 10 seconds,
 * and SchedulePresenceUpdate asks for an extra refresh. One RichPresence object is rewritten and
 * resent on each update.
 */
using System;
using DiscordRPC;
using Zallevan.Engine.Logging;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu_common;
using osu.Constants;

namespace osu.Integrations;

public class DiscordIntegration : IDisposable
{
    private const string client_id = "YOUR_DISCORD_APPLICATION_ID";

    private DiscordRpcClient _client;
    /// <summary>
    /// Reused across updates, so a field not set during a pass keeps its previous value.
    /// </summary>
    private readonly RichPresence _presence;

    public DiscordIntegration()
    {
        _presence = new RichPresence
        {
            Assets = new Assets { LargeImageKey = "logo" }
        };
    }

    public void Initialize()
    {
        // In tournament mode the client stays null, so UpdatePresence and Dispose do nothing.
        if (GameBase.Tournament) return;
        Logger.Log("Initializing Discord...");

        _client = new DiscordRpcClient(client_id);
        _client.Initialize();

        GameBase.Scheduler.Add(UpdatePresence);
        GameBase.Scheduler.AddDelayed(UpdatePresence, 10000, true);
    }

    public void SchedulePresenceUpdate()
    {
        GameBase.Scheduler.Add(UpdatePresence);
    }

    private void UpdatePresence()
    {
        if (_client == null)
            return;

        _presence.Assets.SmallImageKey = "mode_" + (int)Player.Mode;
        // Reset on every pass, so the user suffix appended below does not pile up.
        _presence.Assets.SmallImageText = OsuCommon.PlayModeString(Player.Mode);
        _presence.Assets.LargeImageText = General.BUILD_NAME;

        switch (GameBase.Mode)
        {
            case OsuModes.Menu:
                _presence.State = "Main Menu";
                break;
            case OsuModes.Edit:
                _presence.State = "Editing a beatmap";
                break;
            case OsuModes.Play:
                // Suffixes stack, e.g. a paused multiplayer play reads "Playing with others
                // (paused)".
                string extraStatus = "";
                if (GameModes.Online.Lobby.Status == GameModes.Online.LobbyStatus.Play)
                    extraStatus += " with others";
                if (Player.Paused)
                    extraStatus += " (paused)";
                if (GameplayElements.Events.EventManager.BreakMode)
                    extraStatus += " (in a break)";
                _presence.State = "Playing" + extraStatus;
                break;
            case OsuModes.SelectEdit:
            case OsuModes.SelectPlay:
            case OsuModes.SelectDrawings:
                _presence.State = "Choosing a beatmap";
                break;
            case OsuModes.Rank:
                _presence.State = "Reviewing a score";
                break;
            case OsuModes.Lobby:
                _presence.State = "Looking for a lobby";
                break;
            case OsuModes.MatchSetup:
            case OsuModes.SelectMulti:
            case OsuModes.RankingVs:
            case OsuModes.RankingTagCoop:
            case OsuModes.RankingTeam:
                _presence.State = "In a lobby with others";
                break;
            case OsuModes.OnlineSelection:
                _presence.State = "Looking for new beatmaps";
                break;
            default:
                _presence.State = "Idle";
                break;
        }

        // Without a current beatmap, Details keeps the last title sent.
        if (BeatmapManager.Current != null)
            _presence.Details = BeatmapManager.Current.DisplayTitleFull;

        // Appended only for user ids of 1 or more; the rank gets group separators, e.g. 12345
        // shows as 12,345 under an English culture.
        if (GameBase.User.Id >= 1)
            _presence.Assets.SmallImageText += $" | {GameBase.User.Name} (#{GameBase.User.Rank:N0})";

        _client.SetPresence(_presence);
    }

    public void Dispose()
    {
        if (_client == null) return;

        _client.ClearPresence();
        _client.Dispose();
    }
}
