/*
 * Gives the game access to the web API: sign-in state through one shared token manager, authorized
 * GET requests, and lookups of the player's profile, beatmaps and beatmap scores. Initialize
 * connects token events to the wait flag, the options reload and config storage, then restores any
 * saved token and refreshes it on a background thread before fetching the profile. Browser sign-in
 * starts in OpenBrowserToAuthorizationLink, and the returned code goes to InitiateHandshake, which
 * also fetches the profile. Every request goes through createRequest, which refreshes the token
 * first and throws when that fails, and each lookup blocks its thread until the response arrives.
 */
using System;
using System.Security.Principal;
using System.Text;
using Zallevan.Engine.Logging;
using Logger = Zallevan.Engine.Logging.Logger;
using LoggingTarget = Zallevan.Engine.Logging.LoggingTarget;
using Zallevan.LazerApi;
using Zallevan.LazerApi.Beatmap;
using Zallevan.LazerApi.User;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.GameplayElements.Beatmaps;
using osu_common;
using osu_common.Bancho.Objects;
using osu_common.Helpers;

namespace osu.Online;

public static class LazerClient
{
    /// <summary>
    /// Created from the configured web host when the class is first used.
    /// </summary>
    private static readonly LazerTokenManager tokenManager = new(ConfigManager.sWebHost);

    internal const Permissions Permission = Permissions.Supporter;

    public static bool IsAuthenticated => tokenManager.IsAuthenticated;

    public static bool IsAuthenticating => tokenManager.IsAuthenticating;
    
    public static void Initialize()
    {
        tokenManager.RequestProgress += status => GameBase.OnlineStatus.WaitingForRequest = status;
        tokenManager.AuthenticationStateChanged += () =>
        {
            // The options reload is queued on the game scheduler rather than run inside the event
            // handler.
            GameBase.Scheduler.Add(() => { GameBase.Options?.ReloadElements(true); });
        };
        tokenManager.AuthenticationSuccess += token =>
        {
            // Saving the tokens in config lets a later Initialize restore the session without
            // signing in again.
            ConfigManager.sRefreshToken.Value = token.RefreshToken;
            ConfigManager.sAccessToken.Value = token.AccessToken;
            ConfigManager.sAccessTokenExpiryDate.Value = token.ExpiryMinutes;

            OnConnect?.Invoke();
        };
        
        // With no saved refresh token there is nothing to restore, but the handlers above stay
        // attached for a later sign-in.
        if (string.IsNullOrWhiteSpace(ConfigManager.sRefreshToken))
            return;

        tokenManager.LoadExistingToken(new LazerToken
        {
            AccessToken = ConfigManager.sAccessToken.Value,
            RefreshToken = ConfigManager.sRefreshToken.Value,
            ExpiryMinutes = ConfigManager.sAccessTokenExpiryDate.Value
        });

        GameBase.RunBackgroundThread(() =>
        {
            // If the refresh fails, the thread returns without fetching the profile.
            if (!tokenManager.RefreshToken())
                return;

            UpdateOwnUserInBackground();
        });
    }

    /// <summary>
    /// Raised from the success handler after the new tokens are written to config.
    /// </summary>
    internal static event Action OnConnect;

    public static void OpenBrowserToAuthorizationLink()
    {
        // The authorize URL asks for a code response with the public and identify scopes, and the
        // browser is sent back to a local address carrying that code.
        var request = new StringBuilder();
        request.Append(ConfigManager.sWebHost);
        request.Append("/oauth/authorize?");
        request.Append("client_id=");
        request.Append("YOUR_CLIENT_ID");
        request.Append("&redirect_uri=");
        request.Append("http://localhost:65432/verify");
        request.Append("&response_type=code&scope=public+identify");
        
        // Set before the browser opens, so IsAuthenticating is true while the user signs in.
        tokenManager.StartAuthenticating();
        GameBase.ProcessStart(request.ToString());
    }

    public static void InitiateHandshake(string code)
    {
        tokenManager.InitiateHandshake(code, delegate
        {
            UpdateOwnUserInBackground();
        });
    }

    public static void LogOut()
    {
        tokenManager.LogOut();
    }
    
    private static pWebRequest createRequest(string endpoint)
    {
        // Logged before the token check, so the endpoint shows up even when the request then
        // throws.
        Logger.Log("GET " + endpoint, LoggingTarget.Network, LogLevel.Verbose);

        // The endpoint is appended straight after /api/v2, so every caller passes it with a
        // leading slash.
        var request = new pWebRequest(ConfigManager.sWebHost + "/api/v2" + endpoint)
        {
            Accept = "application/json",
            Headers =
            {
                ["x-api-version"] = "20240529"
            }
        };

        // The token is refreshed on every request; a false result throws, so each lookup below can
        // throw when signed out.
        if (!tokenManager.RefreshToken())
            throw new Exception("Not authorized");

        request.AddHeader("Authorization", "Bearer " + tokenManager.AccessToken);

        // These handlers set and clear the shared wait flag that shows the loading spinner.
        request.Started += _ => GameBase.OnlineStatus.WaitingForRequest = true;
        request.Finished += (_, _) => GameBase.OnlineStatus.WaitingForRequest = false;

        return request;
    }

    internal static void UpdateOwnUserInBackground()
    {
        GameBase.RunBackgroundThread(() =>
        {
            var user = getOwnUser();
            
            UpdateUserFromLazerObject(user, GameBase.User);
            // Reached only after the profile is fetched and applied; an exception from getOwnUser
            // leaves this unmarked.
            tokenManager.MarkAuthenticated();
        });
    }

    /// <summary>
    /// The basic user object carries no statistics, so only identity, avatar and an idle status in
    /// standard mode are set.
    /// </summary>
    internal static void UpdateUserFromLazerObject(LazerUser newUser, osu.Online.Drawable.User userToUpdate)
    {
        userToUpdate.Id = newUser.UserId;
        userToUpdate.Name = newUser.Username;
        userToUpdate.Connected = true;
        userToUpdate.AvatarUrl = newUser.AvatarUrl;
        
        userToUpdate.ReceiveUserStats(new bUserStats
        {
            status = new bStatusUpdate
            {
                status = bStatus.Idle,
                beatmapChecksum = "",
                beatmapId = 0,
                currentMods = Mods.None,
                playMode = PlayModes.Osu,
                statusText = ""
            }
        });
        userToUpdate.RefreshAvatar();
    }

    /// <summary>
    /// Fills the stats from the extended profile: each missing statistic becomes 0, accuracy is
    /// divided by 100 (98.5 becomes 0.985), and performance points are cast to short, which holds
    /// at most 32767.
    /// </summary>
    internal static void UpdateUserFromLazerObject(LazerExtendedUser newUser, osu.Online.Drawable.User userToUpdate)
    {
        userToUpdate.Id = newUser.UserId;
        userToUpdate.Name = newUser.Username;
        userToUpdate.Connected = true;
        userToUpdate.AvatarUrl = newUser.AvatarUrl;

        userToUpdate.ReceiveUserStats(new bUserStats
        {
            userId = newUser.UserId,
            rank = newUser.Statistics.GlobalRank ?? 0,
            accuracy = (newUser.Statistics.Accuracy ?? 0) / 100,
            level = newUser.Statistics.Level.CurrentLevel,
            performance = (short) (newUser.Statistics.PerformancePoints ?? 0),
            rankedScore = newUser.Statistics.RankedScore ?? 0,
            totalScore = newUser.Statistics.TotalScore ?? 0,
            playcount = newUser.Statistics.PlayCount ?? 0,
            status = new bStatusUpdate
            {
                status = bStatus.Idle,
                beatmapChecksum = "",
                beatmapId = 0,
                currentMods = Mods.None,
                playMode = PlayModes.Osu,
                statusText = ""
            }
        });

        // Called after AvatarUrl is set, so the refresh uses the new URL.
        userToUpdate.RefreshAvatar();
    }

    /// <summary>
    /// Fetches /me for the given mode (standard by default) and stores the returned username in
    /// config.
    /// </summary>
    private static LazerExtendedUser getOwnUser(PlayModes mode = PlayModes.Osu)
    {
        var request = createRequest("/me/" + mode.LazerApiString());
        request.BlockingPerform();

        var result = request.ReadResponseAsObject<LazerExtendedUser>();

        ConfigManager.sUsername.Value = result.Username;
        return result;
    }

    public static LazerBeatmapScores GetScoresForBeatmap(Beatmap b, PlayModes mode)
    {
        // A beatmap with no online ID is first looked up by checksum and filename; the IDs found
        // are written back onto the Beatmap, so later calls skip this lookup.
        if (b.BeatmapId == 0)
        {
            var response = LookupBeatmap(b.BeatmapChecksum, b.Filename, null);
            if (response == null)
            {
                throw new Exception("Couldn't retrieve beatmap ID. Can't retrieve scores.");
            }
            b.BeatmapSetId = response.BeatmapSetId;
            b.BeatmapId = response.BeatmapId;
        }

        var request = createRequest($"/beatmaps/{b.BeatmapId}/scores?mode={mode.LazerApiString()}");
        request.BlockingPerform();

        return request.ReadResponseAsObject<LazerBeatmapScores>();
    }

    public static LazerExtendedBeatmap LookupBeatmap(string checksum, string filename, int? id)
    {
        // Only the filename is escaped, with null sent as empty; a null id leaves the id parameter
        // empty.
        var request = createRequest($"/beatmaps/lookup?checksum={checksum}&filename={Uri.EscapeDataString(filename ?? "")}&id={id}");
        request.BlockingPerform();

        return request.ReadResponseAsObject<LazerExtendedBeatmap>();
    }
}
