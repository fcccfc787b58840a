using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using osu;
using osu.Audio;
using osu.GameModes.Menus;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Screens;

[Collection("Client statics")]
public class MenuEffectsTests : IDisposable
{
    private sealed class Spectrum : Visualisation
    {
        internal Spectrum()
        {
            NeedsFrequencySpectrum = true;
        }

        internal float[] Data => data;
    }

    private readonly string dir = Path.Combine(Path.GetTempPath(), "osu-menufx-" + Guid.NewGuid().ToString("N"));

    public MenuEffectsTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        Directory.CreateDirectory(dir);
        GameBase.Mode = OsuModes.Unknown;
        AudioEngine.FreeMusic();
        AudioEngine.SetPlaybackRate(1);
    }

    public void Dispose()
    {
        AudioEngine.FreeMusic();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Plays a 16-bit stereo file at 44.1 kHz holding a sine of the given frequency.
    /// </summary>
    private void play(double seconds, double frequency)
    {
        int frames = (int)(seconds * 44100);
        MemoryStream ms = new MemoryStream();
        BinaryWriter w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF"));
        w.Write(36 + frames * 4);
        w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16);
        w.Write((short)1);
        w.Write((short)2);
        w.Write(44100);
        w.Write(44100 * 4);
        w.Write((short)4);
        w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data"));
        w.Write(frames * 4);
        for (int i = 0; i < frames; i++)
        {
            short s = (short)(Math.Sin(2 * Math.PI * frequency * i / 44100) * 16000);
            w.Write(s);
            w.Write(s);
        }

        string path = Path.Combine(dir, "tone.wav");
        File.WriteAllBytes(path, ms.ToArray());
        AudioEngine.LoadAndPreviewMp3(path, false);
    }

    [Fact]
    public void VisualisationSeesTheToneOfThePlayingTrack()
    {
        play(3, 1000);
        AudioEngine.seekTo(1000);

        Spectrum spectrum = new Spectrum();
        spectrum.Update();

        // 2048 samples at 44.1 kHz: 1000 Hz falls in band 46.
        int loudest = Array.IndexOf(spectrum.Data, spectrum.Data.Max());
        Assert.InRange(loudest, 45, 47);
        Assert.True(spectrum.Data[loudest] > 0.1f);
        Assert.True(spectrum.Data[200] < spectrum.Data[loudest] / 100);
    }

    [Fact]
    public void VisualisationOfAStoppedTrackIsSilence()
    {
        play(0.1, 1000);
        Spectrum spectrum = new Spectrum();
        spectrum.Update();
        Assert.True(spectrum.Data.Max() > 0);

        Thread.Sleep(250);
        AudioEngine.Update();
        spectrum.Update();
        Assert.All(spectrum.Data, v => Assert.Equal(0, v));
    }

    [Fact]
    public void LightShowLightsEachHitObjectAsTheMusicNearsIt()
    {
        // Circles at 600 and 900 ms, a slider at 1500 ms; approach rate 5 lights an object 1200 ms ahead.
        File.WriteAllText(Path.Combine(dir, "map.osu"), "osu file format v14\n\n[General]\nAudioFilename: tone.wav\n\n" +
            "[Difficulty]\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
            "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,600,5,0\n200,100,900,1,0\n100,250,1500,6,0,L|300:250,1,200\n");
        play(3, 1000);
        AudioEngine.seekTo(0);
        AudioEngine.Pause();

        SpriteManager sprites = new SpriteManager(true);
        HolidayLightShow show = new HolidayLightShow(sprites);
        show.LoadFromBeatmap(new Beatmap { ContainingFolder = dir, Filename = "map.osu", DifficultyApproachRate = 5 });

        show.Update();
        Assert.Equal(2, sprites.SpriteList.Count(s => (string)s.Tag == "mbp"));

        AudioEngine.seekTo(400);
        show.Update();
        Assert.True(sprites.SpriteList.Count(s => (string)s.Tag == "mbp") > 3);
    }
}
