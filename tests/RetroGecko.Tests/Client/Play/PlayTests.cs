using System;
using System.IO;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using Xunit;
using AudioStates = osu.Audio.AudioEngine.AudioStates;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// What the player rests on: the music waiting paused for the lead-in, the beat following the beatmap's
/// timing, the queued countdown sounds, and the button state its replay frames store.
/// </summary>
[Collection("Client statics")]
public class PlayTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "osu-play-" + Guid.NewGuid().ToString("N"));

    public PlayTests()
    {
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "song.wav"), AudioTests.Wav(4));
        GameBase.Mode = OsuModes.Unknown;
        AudioEngine.Update();
        AudioEngine.SetPlaybackRate(1);
        BeatmapManager.Current = new Beatmap { ContainingFolder = dir, AudioFilename = "song.wav" };
        AudioEngine.LoadAndPreviewMp3("song.wav", false);
    }

    public void Dispose()
    {
        AudioEngine.FreeMusic();
        BeatmapManager.Current = null;
        Directory.Delete(dir, true);
    }

    [Fact]
    public void RewoundMusicWaitsPausedAndTheEndOfTheLeadInPlaysIt()
    {
        AudioEngine.ResetMp3();
        Assert.True(AudioEngine.Paused);
        Assert.Equal(AudioStates.Stopped, AudioEngine.AudioState);

        // The player ends its lead-in with "if (AudioEngine.Paused) AudioEngine.Pause();".
        Assert.False(AudioEngine.Pause());
        Assert.Equal(AudioStates.Playing, AudioEngine.AudioState);

        AudioEngine.Stop();
        Assert.False(AudioEngine.Paused);
    }

    [Fact]
    public void TheBeatFollowsTheTimingChangeInForceAndInheritedPointsOnlySetKiai()
    {
        BeatmapManager.Current.ControlPoints.Add(new ControlPoint(100, 500, 4, SampleSet.Normal, 0, 100, true, false));
        BeatmapManager.Current.ControlPoints.Add(new ControlPoint(1000, -50, 4, SampleSet.Soft, 0, 100, false, true));
        BeatmapManager.Current.ControlPoints.Add(new ControlPoint(2000, 400, 4, SampleSet.Normal, 0, 100, true, false));

        AudioEngine.seekTo(0);
        Assert.Equal(500, AudioEngine.beatLength);
        Assert.Equal(100, AudioEngine.beatOffset);
        Assert.Equal(-1, AudioEngine.activeTimingPoint);

        AudioEngine.seekTo(1500);
        Assert.Equal(500, AudioEngine.beatLength);
        Assert.True(AudioEngine.KiaiEnabled);
        Assert.Equal(1, AudioEngine.activeTimingPoint);

        AudioEngine.seekTo(2500);
        Assert.Equal(400, AudioEngine.beatLength);
        Assert.Equal(2000, AudioEngine.beatOffset);
        Assert.False(AudioEngine.KiaiEnabled);
    }

    [Fact]
    public void QueuedSoundsLeaveTheQueueOnceTheMusicReachesThemAndARewindDropsThem()
    {
        AudioEngine.seekTo(0);
        AudioEngine.SampleCache.Add(new SampleCacheItem(100, AudioEngine.s_Count1));
        AudioEngine.SampleCache.Add(new SampleCacheItem(3000, AudioEngine.s_Go));

        Thread.Sleep(300);
        AudioEngine.Update();
        Assert.Single(AudioEngine.SampleCache);
        Assert.Equal(3000, AudioEngine.SampleCache[0].Time);

        AudioEngine.ResetMp3();
        Assert.Empty(AudioEngine.SampleCache);
    }

    [Fact]
    public void AReplayFrameKeepsTheButtonsThePlayerHeld()
    {
        ReplayFrame left = new ReplayFrame(0, Vector2.Zero, Score.pMouseCreate(ButtonState.Pressed, ButtonState.Released));
        ReplayFrame both = new ReplayFrame(0, Vector2.Zero, Score.pMouseCreate(ButtonState.Pressed, ButtonState.Pressed));

        Assert.Equal(ButtonState.Pressed, left.left);
        Assert.Equal(ButtonState.Released, left.right);
        Assert.Equal(ButtonState.Pressed, both.right);
    }
}
