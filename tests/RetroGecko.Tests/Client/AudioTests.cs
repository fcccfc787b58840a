using System;
using System.IO;
using System.Text;
using System.Threading;
using osu;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using AudioStates = osu.Audio.AudioEngine.AudioStates;
using Un4seen.Bass;
using Xunit;

namespace RetroGecko.Tests.Client;

[Collection("Client statics")]
public class AudioTests : IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "osu-audio-" + Guid.NewGuid().ToString("N"));

    public AudioTests()
    {
        Directory.CreateDirectory(dir);
        GameBase.Mode = OsuModes.Unknown;
        AudioEngine.Update();
        AudioEngine.FreeMusic();
        AudioEngine.SetPlaybackRate(1);
    }

    public void Dispose()
    {
        AudioEngine.FreeMusic();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// A file of silent 16-bit stereo PCM at 44.1 kHz.
    /// </summary>
    internal static byte[] Wav(double seconds)
    {
        int data = (int)(seconds * 44100) * 4;
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(36 + data);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        w.Write((short)1);
        w.Write((short)2);
        w.Write(44100);
        w.Write(44100 * 4);
        w.Write((short)4);
        w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(data);
        w.Write(new byte[data]);
        return ms.ToArray();
    }

    private string file(string name, byte[] content)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllBytes(path, content);
        return path;
    }

    [Fact]
    public void MusicKeepsTimeWhilePlayingAndSeeks()
    {
        AudioEngine.LoadAndPreviewMp3(file("song.wav", Wav(3)), false);
        Assert.IsType<AudioTrackBass>(AudioEngine.AudioTrack);
        Assert.Equal(3000, AudioEngine.AudioLength);

        Thread.Sleep(300);
        AudioEngine.Update();
        Assert.Equal(AudioStates.Playing, AudioEngine.AudioState);
        Assert.InRange(AudioEngine.Time, 250, 1500);

        AudioEngine.seekTo(2000);
        Assert.InRange(AudioEngine.Time, 2000, 2050);
        AudioEngine.seekTo(0.5f);
        Assert.InRange(AudioEngine.Time, 500, 550);

        Assert.True(AudioEngine.Pause());
        Assert.True(AudioEngine.Paused);
        Assert.Equal(AudioStates.Stopped, AudioEngine.AudioState);
        int pausedAt = AudioEngine.Time;
        Thread.Sleep(100);
        AudioEngine.Update();
        Assert.InRange(AudioEngine.Time, pausedAt - 50, pausedAt + 50);

        Assert.False(AudioEngine.TogglePause());
        Assert.Equal(AudioStates.Playing, AudioEngine.AudioState);
    }

    [Fact]
    public void MusicThatPlaysToItsEndStops()
    {
        AudioEngine.LoadAndPreviewMp3(file("short.wav", Wav(0.1)), false);
        Thread.Sleep(250);
        AudioEngine.Update();

        Assert.Equal(AudioStates.Stopped, AudioEngine.AudioState);
        Assert.False(AudioEngine.Paused);
        Assert.InRange(AudioEngine.Time, 99, 100);
    }

    [Fact]
    public void MusicThatCannotBeLoadedRunsAsASilentClock()
    {
        AudioEngine.LoadAndPreviewMp3(file("notes.wav", Encoding.ASCII.GetBytes("not audio at all")), false);
        Assert.IsType<AudioTrackVirtual>(AudioEngine.AudioTrack);
        Assert.Equal(AudioStates.Playing, AudioEngine.AudioState);

        AudioEngine.LoadAndPreviewMp3(Path.Combine(dir, "missing.mp3"), false);
        Assert.IsType<AudioTrackVirtual>(AudioEngine.AudioTrack);
    }

    [Fact]
    public void AModeChangeStopsTheMusicUnlessItIsToContinue()
    {
        AudioEngine.LoadAndPreviewMp3(file("song.wav", Wav(3)), false);

        AudioEngine.continuePlayback = true;
        GameBase.Mode = OsuModes.SelectPlay;
        AudioEngine.Update();
        Assert.Equal(AudioStates.Playing, AudioEngine.AudioState);

        GameBase.Mode = OsuModes.Menu;
        AudioEngine.Update();
        Assert.Equal(AudioStates.Stopped, AudioEngine.AudioState);
        Assert.False(AudioEngine.Paused);
    }

    [Fact]
    public void VirtualTrackAdvancesOncePerFrameAtItsRateAndDirection()
    {
        AudioTrackVirtual track = new AudioTrackVirtual();
        GameBase.ElapsedMilliseconds = 16;
        track.PlaybackRate = 150;
        track.Play();

        GameBase.TotalFramesRendered = 1;
        track.Update();
        track.Update();
        Assert.Equal(24, track.Position);

        GameBase.TotalFramesRendered = 2;
        track.SetDirection(true);
        track.PlaybackRate = 100;
        track.Update();
        Assert.Equal(8, track.Position);

        track.Pause();
        GameBase.TotalFramesRendered = 3;
        track.Update();
        Assert.Equal(8, track.Position);

        track.Seek(-500);
        Assert.Equal(-500, track.Position);
        track.Play(false);
        Assert.Equal(-500, track.Position);
        track.Play();
        Assert.Equal(0, track.Position);
    }

    [Fact]
    public void NegativePlaybackRatePlaysTheMusicBackwards()
    {
        AudioEngine.LoadAndPreviewMp3(file("song.wav", Wav(3)), false);
        AudioEngine.seekTo(2000);

        AudioEngine.SetPlaybackRate(-2);
        Assert.Equal(200, AudioEngine.CurrentPlaybackRate);
        Thread.Sleep(300);
        AudioEngine.Update();

        Assert.InRange(AudioEngine.Time, 0, 1500);
    }

    [Fact]
    public void HitSoundsTakeTheSampleSetAndVolumeOfTheTimingPointInForce()
    {
        BeatmapManager.Current = new Beatmap();
        BeatmapManager.Current.ControlPoints.Add(new ControlPoint(0, 500, 4, SampleSet.Soft, 0, 40, true, false));
        BeatmapManager.Current.ControlPoints.Add(new ControlPoint(2000, -100, 4, SampleSet.Drum, 0, 80, false, false));
        try
        {
            AudioEngine.LoadAndPreviewMp3(file("song.wav", Wav(3)), false);
            AudioEngine.seekTo(1000);
            Assert.Equal(SampleSet.Soft, AudioEngine.CurrentSampleSet);
            Assert.Equal(40, AudioEngine.VolumeSample);

            AudioEngine.seekTo(2500);
            Assert.Equal(SampleSet.Drum, AudioEngine.CurrentSampleSet);
            Assert.Equal(80, AudioEngine.VolumeSample);
        }
        finally
        {
            BeatmapManager.Current = null;
        }
    }

    [Fact]
    public void SampleVolumeFollowsEffectAndMasterVolume()
    {
        int id = Bass.BASS_SampleLoad(Wav(1), 0, Wav(1).Length, 2, BASSFlag.BASS_DEFAULT);
        AudioSample sample = new AudioSample(id);
        AudioEngine.SetVolumeUniversal(50);
        AudioEngine.SetVolumeEffect(80);
        try
        {
            sample.Volume = 0.5f;
            sample.Play(true, false);
            Assert.True(sample.Playing);

            float volume = 0;
            Bass.BASS_ChannelGetAttribute(sample.Channel, BASSAttribute.BASS_ATTRIB_VOL, ref volume);
            Assert.Equal(0.2f, volume, 3);
        }
        finally
        {
            AudioEngine.SetVolumeUniversal(100);
            AudioEngine.SetVolumeEffect(100);
        }
    }
}
