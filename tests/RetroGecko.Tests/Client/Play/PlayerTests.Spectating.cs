using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Input;
using osu.Online;
using osu.Online.Drawable;
using osu.Online.Social;
using osu_common.Bancho;
using osu_common.Bancho.Objects;
using osu_common.Bancho.Requests;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// A play that someone watches: its replay lines, taken in by the watcher as they arrive, give the watcher the played judgements.
/// </summary>
public partial class PlayerTests
{
    // Nine circles; the player clicks only the fourth, on time.
    private const string watchedMap = "osu file format v14\n\n[General]\nAudioFilename: audio.wav\nAudioLeadIn: 0\n\n" +
        "[Metadata]\nTitle:Watched\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:0\nCircleSize:4\nOverallDifficulty:8\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n" +
        "[HitObjects]\n100,100,600,5,0\n100,100,900,1,0\n100,100,1200,1,0\n256,192,1500,1,0\n100,100,1800,1,0\n100,100,2100,1,0\n" +
        "100,100,2400,1,0\n100,100,2700,1,0\n100,100,3000,1,0\n";

    /// <summary>
    /// Runs the game loop's frames until the player asks for its results; each frame first hands on what is due.
    /// </summary>
    private void playWatched(Action<Stopwatch> eachFrame)
    {
        player = new Player(GameBase.Instance);
        player.Initialize();
        GameBase.FadeState = FadeStates.Idle;
        Stopwatch clock = Stopwatch.StartNew();
        while (GameBase.FadeState != FadeStates.Out && clock.ElapsedMilliseconds < 20000)
        {
            eachFrame(clock);
            AudioEngine.Update();
            InputManager.UpdateFrame();
            player.Update(new GameTime());
            GameBase.Scheduler.Update();
            Thread.Sleep(5);
        }
        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        player.Dispose();
        player = null;
        GameBase.FadeState = FadeStates.Idle;
    }

    [Fact]
    public void AWatchedPlayEndsOnThePlayedJudgements()
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, "watched");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), AudioTests.Wav(5));
        File.WriteAllText(Path.Combine(dir, "map.osu"), watchedMap);
        BeatmapManager.ProcessBeatmaps();
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Watched");

        // Player A, watched by one spectator: the lines the play sends, and when.
        Queue<KeyValuePair<RequestType, bSerializable>> requests = (Queue<KeyValuePair<RequestType, bSerializable>>)typeof(BanchoClient)
            .GetField("requests", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        lock (requests)
            requests.Clear();
        StreamingManager.HandleSpectatorJoined(2);
        List<KeyValuePair<long, string>> lines = new List<KeyValuePair<long, string>>();
        int clicked = 0;
        Vector2 circle = new Vector2((256 + 64) * GameBase.WindowRatio + GameBase.WindowOffsetX, (192 + 72) * GameBase.WindowRatio);
        Stopwatch clock = null;
        void sent()
        {
            lock (requests)
                while (requests.Count > 0)
                    if (requests.Dequeue().Value is bMessage { target: ChatEngine.ChannelReplay } message)
                        lines.Add(new KeyValuePair<long, string>(clock.ElapsedMilliseconds, message.message));
        }
        playWatched(c =>
        {
            clock = c;
            sent();
            if (clicked == 0 && AudioEngine.Time >= 1500)
                window.Mouse((int)circle.X, (int)circle.Y, ++clicked > 0);
            else if (clicked == 1)
                window.Mouse((int)circle.X, (int)circle.Y, ++clicked < 0);
        });
        sent();
        Assert.Equal("END", lines[lines.Count - 1].Value);
        Score played = Player.currentScore;
        Assert.Equal(1, played.count300 + played.count100 + played.count50); // on time, or a little late on a busy machine
        Assert.Equal(8, played.countMiss);
        StreamingManager.Reset();

        // Player B watches A: each line arrives as long after the start of the play as A sent it.
        StreamingManager.CurrentlySpectating = new User { Id = 1, Name = "A" };
        StreamingManager.CurrentlySpectating.Status.beatmapChecksum = BeatmapManager.Current.BeatmapChecksum;
        ChatEngine.HandleMessage(new bMessage("A", ChatEngine.ChannelReplay, lines[0].Value));
        GameBase.Scheduler.Update();
        GameBase.Scheduler.Update(); // the watched play asks for the player
        Assert.True(InputManager.ReplayStreaming);
        int next = 1;
        playWatched(clock =>
        {
            while (next < lines.Count && lines[next].Key <= clock.ElapsedMilliseconds)
                ChatEngine.HandleMessage(new bMessage("A", ChatEngine.ChannelReplay, lines[next++].Value));
        });
        Score watched = Player.currentScore;
        Assert.Equal(played.count300, watched.count300);
        Assert.Equal(played.count100 + played.count50, watched.count100 + watched.count50);
        Assert.Equal(played.countMiss, watched.countMiss);
    }
}
