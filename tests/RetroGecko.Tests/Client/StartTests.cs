using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using osu.IPC;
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
        Directory.CreateDirectory(userFolder);
        // A game run earlier in this test process leaves its pipe server waiting for one more client before it stops.
        for (int i = 0; i < 10; i++)
        {
            try { using (new IPCClient()) { } }
            catch { break; }
        }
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
        return Process.Start(info);
    }

    private static void waitForPipe(Process game)
    {
        DateTime until = DateTime.Now.AddSeconds(60);
        while (DateTime.Now < until && !game.HasExited)
        {
            try
            {
                using (new IPCClient())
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

            using (IPCClient client = new IPCClient())
                client.Kill();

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
