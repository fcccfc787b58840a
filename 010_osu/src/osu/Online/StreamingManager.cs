using System.Collections.Generic;
using osu.Online.Drawable;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.Online;

/// <summary>
/// Spectating: whom the player watches, who watches the player, and the latest score frame of the
/// watched play.
/// </summary>
internal static class StreamingManager
{
    internal static User CurrentlySpectating;
    internal static bScoreFrame LastFrame;
    internal static readonly List<int> Spectators = new List<int>();

    internal static void StartSpectating(User user)
    {
        if (user == null || user == CurrentlySpectating)
            return;

        StopSpectating(false);
        CurrentlySpectating = user;
        BanchoClient.SendRequest(RequestType.Osu_StartSpectating, new bInt(user.Id));
        BanchoClient.UpdateStatus();
    }

    /// <summary>
    /// Stops watching; with returnToMenu a spectated play on screen is left for the menu.
    /// </summary>
    internal static void StopSpectating(bool returnToMenu)
    {
        if (CurrentlySpectating == null)
            return;

        CurrentlySpectating = null;
        LastFrame = null;
        BanchoClient.SendRequest(RequestType.Osu_StopSpectating, null);

        if (returnToMenu && GameBase.Mode == OsuModes.Play)
            GameBase.ChangeMode(OsuModes.Menu);
        BanchoClient.UpdateStatus();
    }

    internal static void HandleSpectatorJoined(int userId)
    {
        lock (Spectators)
            Spectators.Add(userId);
    }

    internal static void HandleSpectatorLeft(int userId)
    {
        lock (Spectators)
            Spectators.Remove(userId);
    }

    internal static void HandleFrame(bScoreFrame frame)
    {
        if (CurrentlySpectating != null)
            LastFrame = frame;
    }

    internal static void Reset()
    {
        CurrentlySpectating = null;
        LastFrame = null;
        lock (Spectators)
            Spectators.Clear();
    }
}
