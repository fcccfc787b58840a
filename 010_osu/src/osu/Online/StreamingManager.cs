using System.Collections.Generic;
using osu.Audio;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Input;
using osu.Online.Drawable;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;

namespace osu.Online;

/// <summary>
/// Spectating: whom the player watches, who watches the player, and the latest score frame of the
/// watched play. The watched play's replay lines (ChatEngine.ChannelReplay) become the frames of the
/// replay the player shows: "SYNC|time" sets the song time the following frames count on from, each
/// "delta|x|y|buttons," is one frame, "SKIP" skips the intro and "END" ends the stream (the play runs on to the watched player's results).
/// </summary>
internal static class StreamingManager
{
    internal static User CurrentlySpectating;
    internal static bScoreFrame LastFrame;
    internal static readonly List<int> Spectators = new List<int>();

    /// <summary>
    /// Song time of the last frame received, or -1 before the stream's first sync.
    /// </summary>
    private static int streamTime = -1;

    /// <summary>
    /// Whether the watched play has reached the last frame received while its stream goes on.
    /// </summary>
    internal static bool WaitingForFrames => streamTime >= 0 && streamTime < AudioEngine.Time;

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
        streamTime = -1;
        BanchoClient.SendRequest(RequestType.Osu_StopSpectating, null);

        if (returnToMenu && GameBase.Mode == OsuModes.Play)
            GameBase.ChangeMode(OsuModes.Menu);
        BanchoClient.UpdateStatus();
    }

    internal static void HandleSpectatorJoined(int userId)
    {
        lock (Spectators)
            Spectators.Add(userId);
        Player.queueSync = true;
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

    /// <summary>
    /// Takes a replay line of the watched player (on the update thread); the first sync starts the
    /// watched beatmap in replay mode, after a look through the Songs folder when it is not known yet.
    /// </summary>
    internal static void HandleReplayLine(string sender, string line)
    {
        if (CurrentlySpectating == null || sender != CurrentlySpectating.Name)
            return;

        if (line.StartsWith("SYNC|"))
        {
            streamTime = int.Parse(line.Substring(5));
            if (GameBase.Mode != OsuModes.Play || !InputManager.ReplayStreaming)
                startWatching();
            return;
        }

        if (streamTime < 0 || InputManager.ReplayScore == null)
            return;

        switch (line)
        {
            case "SKIP":
                Player.DoSkip();
                return;
            case "END":
                streamTime = -1;
                return;
        }

        foreach (string frame in line.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = frame.Split('|');
            streamTime += int.Parse(parts[0]);
            InputManager.ReplayScore.replay.Add(new bReplayFrame(streamTime, float.Parse(parts[1], GameBase.nfi), float.Parse(parts[2], GameBase.nfi),
                (pButtonState)int.Parse(parts[3])));
        }
    }

    private static void startWatching()
    {
        string checksum = CurrentlySpectating.Status.beatmapChecksum;
        if (BeatmapManager.GetBeatmapByChecksum(checksum) == null)
            BeatmapManager.ProcessBeatmaps();
        Beatmap beatmap = BeatmapManager.GetBeatmapByChecksum(checksum);
        if (beatmap == null)
            return;

        BeatmapManager.Current = beatmap;
        InputManager.ReplayScore = new Score(beatmap.BeatmapChecksum, CurrentlySpectating.Name, 0, 0) { enabledMods = CurrentlySpectating.Status.currentMods };
        InputManager.ReplayMode = true;
        InputManager.ReplayStreaming = true;
        InputManager.ReplayStreamingStart = streamTime;
        GameBase.ChangeMode(OsuModes.Play, true);
    }

    internal static void Reset()
    {
        streamTime = -1;
        CurrentlySpectating = null;
        LastFrame = null;
        lock (Spectators)
            Spectators.Clear();
    }
}
