using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Xunit;

namespace RetroGecko.Tests.Client;

/// <summary>
/// Starts the client as a user does (mono osu.exe in a user folder) and talks to it over its pipe.
/// </summary>
[Collection("Client statics")]
public class StartTests : IDisposable
{
    private readonly string userFolder = Path.Combine(Path.GetTempPath(), "retrogecko-start-" + Guid.NewGuid().ToString("N"));

    public StartTests()
    {
        // One playable map, so that song select (where a handed-over package leads) asks nothing before a kill.
        string map = Path.Combine(userFolder, "Songs", "map");
        Directory.CreateDirectory(map);
        File.WriteAllBytes(Path.Combine(map, "audio.wav"), AudioTests.Wav(2));
        File.WriteAllText(Path.Combine(map, "map.osu"), "osu file format v14\n\n[General]\nAudioFilename: audio.wav\n\n[Metadata]\nTitle:Map\nVersion:Normal\n\n" +
            "[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n256,192,1000,1,0\n");
    }

    public void Dispose()
    {
        try { Directory.Delete(userFolder, true); } catch { }
    }

    private Process start(string argument = null)
    {
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "osu.exe");
        // Each start gets a display of its own, as a user's program would, apart from this test run's windows.
        string command = argument == null ? $"mono \"{exe}\"" : $"mono \"{exe}\" \"{argument}\"";
        ProcessStartInfo info = new ProcessStartInfo("xvfb-run", $"-a -s \"-screen 0 1024x768x24\" {command}")
        {
            WorkingDirectory = userFolder,
            UseShellExecute = false
        };
        // The pipe is a socket under TMPDIR: the starts share theirs, apart from the pipes of the games this test process runs.
        info.EnvironmentVariables["TMPDIR"] = userFolder;
        return Process.Start(info);
    }

    /// <summary>
    /// Connects to the started client's pipe, as IPCClient does under the client's TMPDIR.
    /// </summary>
    private NamedPipeClientStream connect()
    {
        NamedPipeClientStream pipe = new NamedPipeClientStream(".", Path.Combine(userFolder, "CoreFxPipe_RetroGecko"), PipeDirection.Out);
        pipe.Connect(2500);
        return pipe;
    }

    private void waitForPipe(Process game)
    {
        DateTime until = DateTime.Now.AddSeconds(60);
        while (DateTime.Now < until && !game.HasExited)
        {
            try
            {
                using (connect())
                    return;
            }
            catch
            {
                Thread.Sleep(500);
            }
        }

        throw new TimeoutException("the client did not open its pipe");
    }

    [Fact]
    public void SecondStartHandsOverItsFileAndKillEndsTheFirst()
    {
        Process game = start();
        try
        {
            waitForPipe(game);

            string package = Path.Combine(userFolder, "song.osz");
            File.WriteAllBytes(package, new byte[] { 1, 2, 3 });

            Process second = start(package);
            Assert.True(second.WaitForExit(30000));
            Assert.Equal(0, second.ExitCode);

            string received = Path.Combine(userFolder, "Songs", "song.osz");
            for (int i = 0; i < 40 && !File.Exists(received); i++)
                Thread.Sleep(250);
            Assert.True(File.Exists(received));

            using (StreamWriter client = new StreamWriter(connect()))
                client.WriteLine("kill");

            Assert.True(game.WaitForExit(30000));
            Assert.Equal(0, game.ExitCode);
            Assert.NotEmpty(Directory.GetFiles(userFolder, "*.cfg"));
        }
        finally
        {
            if (!game.HasExited)
                game.Kill();
        }
    }
}
