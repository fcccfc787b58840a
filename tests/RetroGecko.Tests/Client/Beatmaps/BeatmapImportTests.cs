using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Timer = System.Threading.Timer;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.GameModes;
using osu.GameplayElements.Beatmaps;
using osu.IPC;
using osu.Input.Handlers;
using Xunit;

namespace RetroGecko.Tests.Client.Beatmaps;

/// <summary>
/// New files dropped into Songs, imported by ProcessBeatmaps when the running game's song select opens; the old TCP
/// IPC brings it up.
/// </summary>
[Collection("Client statics")]
public class BeatmapImportTests : IDisposable
{
    // A package holding tutorial.osu (Title:Tutorial, one circle).
    private const string package = "UEsDBBQAAAAIAK94kl13Y3ZJfQAAAJYAAAAMAAAAdHV0b3JpYWwub3N1JYq7DsIwDEX3fEU+IEKJaJduLMCCypCtymCoi4zyQKnD9+PSwbq+95yyNr1QRL2UmoD113VKTRfMWCEGdWozlbPwDAkHDVs9pM9RnBsyzMAQlCeOOPjGpRJEQZ4S5de9UOY1KGt6a01nnLHGyScpzpV4fLzxuRn/db8d/wBQSwECFAMUAAAACACveJJdd2N2SX0AAACWAAAADAAAAAAAAAAAAAAAgAEAAAAAdHV0b3JpYWwub3N1UEsFBgAAAAABAAEAOgAAAKcAAAAAAA==";

    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string oldConfig = ConfigManager.ConfigFilePath;
    private readonly GameBase oldGame = GameBase.Instance;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-import-" + Guid.NewGuid().ToString("N"));

    public BeatmapImportTests()
    {
        // A map already in its folder, so that song select opens whatever the import does.
        Directory.CreateDirectory(Path.Combine(root, "Songs", "present"));
        File.WriteAllBytes(Path.Combine(root, "Songs", "present", "audio.wav"), new byte[0]);
        File.WriteAllText(Path.Combine(root, "Songs", "present", "present.osu"), "osu file format v14\n\n[General]\nAudioFilename: audio.wav\n\n[Metadata]\nTitle:Present\n\n[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,1000,1,0\n");
        Environment.CurrentDirectory = root;
        ConfigManager.ConfigFilePath = Path.Combine(root, "osu!.test.cfg");
        File.WriteAllText(ConfigManager.ConfigFilePath, "sUsername = tester\n");
    }

    public void Dispose()
    {
        GameBase.Instance = oldGame;
        GameBase.RunningGameMode?.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        GameBase.FadeState = FadeStates.Idle;
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        ConfigManager.ConfigFilePath = oldConfig;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
        // The game's pipe server waits for one more client before it sees that it should stop.
        using (new IPCClient())
        {
        }
    }

    [Fact]
    public void AConnectionToTheTcpIpcOpensSongSelectWhichImportsThePackagesAndAudioLyingInSongs()
    {
        string songs = BeatmapManager.SongsDirectory;
        File.WriteAllBytes(Path.Combine(songs, "tutorial.osz"), Convert.FromBase64String(package));
        File.WriteAllText(Path.Combine(songs, "broken.osz"), "not a package");
        File.WriteAllBytes(Path.Combine(songs, "loose.mp3"), new byte[] { 1, 2, 3 });

        GameBase game = new GameBase(null);
        string[] listed = null;
        bool connected = false;
        int volumeBefore = -1, volumeAfter = -1;
        Action watch = null;
        watch = () =>
        {
            if (!connected && GameBase.Mode == OsuModes.Menu && GameBase.FadeState == FadeStates.Idle)
            {
                // the volume key (binding VolumeDecrease) turns the master volume down in the menu
                volumeBefore = AudioEngine.VolumeUniversal;
                KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Down);
                volumeAfter = AudioEngine.VolumeUniversal;
                AudioEngine.SetVolumeUniversal(volumeBefore);
                new TcpClient("127.0.0.1", ConfigManager.sIpcPort).Close();
                connected = true;
            }
            else if (GameBase.RunningGameMode is SongSelection && GameBase.FadeState == FadeStates.Idle)
            {
                listed = BeatmapManager.Beatmaps.Select(b => b.Title).ToArray();
                GameBase.ChangeMode(OsuModes.Exit);
                return;
            }
            GameBase.Scheduler.AddDelayed(watch, 100);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 120000, Timeout.Infinite))
            game.Run();

        Assert.True(connected);
        Assert.Equal(volumeBefore - 5, volumeAfter);
        Assert.NotNull(listed);
        Assert.Contains("Tutorial", listed);
        Assert.Contains("loose", listed);
        Assert.False(File.Exists(Path.Combine(songs, "tutorial.osz")));
        Assert.True(File.Exists(Path.Combine(songs, "tutorial", "tutorial.osu")));
        Assert.True(File.Exists(Path.Combine(songs, "loose", "loose.mp3")));
        Assert.True(File.Exists(Path.Combine(songs, "broken.osz")));
        Assert.False(Directory.Exists(Path.Combine(songs, "_tmp")));
    }
}
