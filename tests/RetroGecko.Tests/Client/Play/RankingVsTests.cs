using System;
using System.IO;
using System.Linq;
using System.Threading;
using Timer = System.Threading.Timer;
using osu;
using osu.Configuration;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.IPC;
using osu_common;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// The versus ranking in the running game, opened by its mode value after a match that reported its players' scores.
/// </summary>
[Collection("Client statics")]
public class RankingVsTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string oldConfig = ConfigManager.ConfigFilePath;
    private readonly GameBase oldGame = GameBase.Instance;
    private readonly int oldId = GameBase.User.Id;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-rankingvs-" + Guid.NewGuid().ToString("N"));

    public RankingVsTests()
    {
        Directory.CreateDirectory(Path.Combine(root, "Songs"));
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
        GameBase.User.Id = oldId;
        BeatmapManager.Current = null;
        PlayerVs.Reset(null);
        ConfigManager.ConfigFilePath = oldConfig;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    [Fact]
    public void TheMatchsPlayersStandInOrderOfScoreAndTheOwnScoreShowsFirst()
    {
        GameBase game = new GameBase(null);
        RankingVs screen = null;
        int frames = 0;
        Action watch = null;
        watch = () =>
        {
            if (GameBase.Mode == OsuModes.Menu && GameBase.FadeState == FadeStates.Idle)
            {
                GameBase.User.Id = 5;
                ClientSideMatch match = new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.HeadToHead, PlayModes.Osu,
                    "versus", string.Empty, 8, "map", "checksum", 1, Mods.None, 5);
                match.slotStatus[0] = match.slotStatus[3] = SlotStatus.Complete;
                match.slotId[0] = 5;
                match.slotId[3] = 6;
                PlayerVs.Reset(match);
                PlayerVs.MatchScoreUpdate(new bScoreFrame { id = 0, totalScore = 1000, maxCombo = 5 });
                PlayerVs.MatchScoreUpdate(new bScoreFrame { id = 3, totalScore = 5000, maxCombo = 20 });
                BeatmapManager.Current = new Beatmap { Title = "Versus", Artist = "Someone" };
                GameBase.ChangeMode(OsuModes.RankingVs);
            }
            else if (GameBase.RunningGameMode is RankingVs shown && ++frames == 10)
            {
                screen = shown;
                GameBase.ChangeMode(OsuModes.Exit);
                return;
            }
            GameBase.Scheduler.AddDelayed(watch, 50);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 60000, Timeout.Infinite))
            game.Run();

        Assert.NotNull(screen);
        Assert.Equal(new[] { "Player 4", GameBase.User.Name }, Player.scoreBoard.Entries.Select(e => e.name));
        Assert.Equal(1000, screen.score.totalScore);
        Assert.Equal(5, screen.score.maxCombo);
    }
}
