using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Timer = System.Threading.Timer;
using osu;
using osu.Configuration;
using osu.GameModes;
using osu.GameplayElements.Beatmaps;
using osu.IPC;
using Xunit;

namespace RetroGecko.Tests.Client;

/// <summary>
/// The old TCP IPC of the running game: a connection to its port brings up song select.
/// </summary>
[Collection("Client statics")]
public class TcpIpcTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string oldConfig = ConfigManager.ConfigFilePath;
    private readonly GameBase oldGame = GameBase.Instance;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-tcpipc-" + Guid.NewGuid().ToString("N"));

    public TcpIpcTests()
    {
        string song = Path.Combine(root, "Songs", "song");
        Directory.CreateDirectory(song);
        File.WriteAllBytes(Path.Combine(song, "audio.wav"), new byte[0]);
        File.WriteAllText(Path.Combine(song, "map.osu"), "osu file format v14\n\n[General]\nAudioFilename: audio.wav\n\n[Metadata]\nTitle:Song\n\n" +
            "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,1000,1,0\n");
        Environment.CurrentDirectory = root;
        ConfigManager.ConfigFilePath = Path.Combine(root, "osu!.test.cfg");
        File.WriteAllText(ConfigManager.ConfigFilePath, "sUsername = tester\n");
    }

    public void Dispose()
    {
        // The game's pipe server waits for one more client before it sees that it should stop.
        using (new IPCClient())
        {
        }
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
    }

    [Fact]
    public void AConnectionFromTheMenuOpensSongSelect()
    {
        GameBase game = new GameBase(null);
        bool connected = false, selecting = false;
        Action watch = null;
        watch = () =>
        {
            if (!connected && GameBase.Mode == OsuModes.Menu && GameBase.FadeState == FadeStates.Idle)
            {
                new TcpClient("127.0.0.1", ConfigManager.sIpcPort).Close();
                connected = true;
            }
            else if (GameBase.RunningGameMode is SongSelection && GameBase.FadeState == FadeStates.Idle)
            {
                selecting = true;
                GameBase.ChangeMode(OsuModes.Exit);
                return;
            }
            GameBase.Scheduler.AddDelayed(watch, 100);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 60000, Timeout.Infinite))
            game.Run();

        Assert.True(connected);
        Assert.True(selecting);
    }
}
