using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FlowDirection = System.Windows.Forms.FlowDirection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Configuration;
using osu.GameModes.Menus;
using osu.GameModes.Online;
using osu.GameModes.Other.Drawings;
using osu.GameModes.Other.Tournament;
using osu.GameModes.Other.Tournament.Components;
using osu.Graphics.Sprites;
using osu.Input.Handlers;
using osu_common;
using osu_common.Bancho.Objects;
using Xunit;

namespace RetroGecko.Tests.Client.Screens;

/// <summary>
/// The team draw (OsuModes.SelectDrawings), the tournament screen (no route: made as its callers make it, without
/// the server gate of Initialize) and the cross-media-bar screen (no route).
/// </summary>
[Collection("Client statics")]
public class TournamentTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "tourney-" + Guid.NewGuid().ToString("N"));

    public TournamentTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.Time = 1000;
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    [Fact]
    public void DrawingsPutsEachTeamOnceIntoTheGroupsInTurnAndSavesThemWhenAllAreDrawn()
    {
        string[] teams = { "Alpha", "Bravo", "Charlie", "Delta", "Echo", "Foxtrot" };
        File.WriteAllLines(Drawings.TeamsFilename, teams.Concat(new[] { "  " }));
        Drawings screen = new Drawings(GameBase.Instance);
        screen.Initialize();
        Assert.Equal(2, screen.Groups.Count);

        for (int i = 0; i < 5; i++)
            screen.DrawTeam();
        Assert.False(File.Exists(Drawings.ResultsFilename));
        screen.DrawTeam();

        string[] groupA = screen.Groups[0].ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        string[] groupB = screen.Groups[1].ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("Group A", groupA[0]);
        Assert.Equal(3, groupA.Length - 1);
        Assert.Equal(3, groupB.Length - 1);
        Assert.Equal(teams.OrderBy(t => t), groupA.Skip(1).Concat(groupB.Skip(1)).OrderBy(t => t));
        Assert.Contains("Group B", File.ReadAllText(Drawings.ResultsFilename));

        screen.Reset();
        Assert.Equal(6, screen.Remaining.Count);
        Assert.Equal("Group A" + Environment.NewLine, screen.Groups[0].ToString());
        screen.Dispose();
    }

    [Fact]
    public void TournamentStateFollowsTheWatchedMatchAndTheHigherScoreWinsTheBeatmap()
    {
        Tournament tournament = new Tournament(GameBase.Instance);
        SpriteManager sprites = new SpriteManager(true);
        tournament.Team1 = new Team(sprites, Vector2.Zero, FlowDirection.LeftToRight);
        tournament.Team2 = new Team(sprites, Vector2.Zero, FlowDirection.RightToLeft);
        tournament.Lobby = new TournamentLobby(tournament, sprites, 1);
        MethodInfo stateChanged = typeof(Tournament).GetMethod("stateChanged", BindingFlags.NonPublic | BindingFlags.Instance);
        tournament.StateChanged += (osu_common.Helpers.VoidDelegate)stateChanged.CreateDelegate(typeof(osu_common.Helpers.VoidDelegate), tournament);
        tournament.State = TourneyState.Idle;

        ClientSideMatch match = new ClientSideMatch(MatchTypes.Standard, MatchScoringTypes.Score, MatchTeamTypes.TeamVs, PlayModes.Osu,
            "Red vs Blue", string.Empty, 8, "map", "first", 1, Mods.None, 1);
        tournament.Lobby.SpectatingMatch = match;
        tournament.UpdateState();
        Assert.Equal(TourneyState.Idle, tournament.State);

        match.inProgress = true;
        tournament.UpdateState();
        Assert.Equal(TourneyState.Playing, tournament.State);
        Assert.Equal(0, tournament.Team1.CurrentScore);
        tournament.Team2.SetScore(300000, false);

        match.inProgress = false;
        tournament.UpdateState();
        Assert.Equal(TourneyState.Ranking, tournament.State);
        Assert.Equal(0, tournament.Team1.Wins);
        Assert.Equal(1, tournament.Team2.Wins);

        tournament.UpdateState();
        Assert.Equal(TourneyState.Ranking, tournament.State);
        match.beatmapChecksum = "second";
        tournament.UpdateState();
        Assert.Equal(TourneyState.Idle, tournament.State);
        Assert.Null(tournament.Team2.CurrentScore);
        Assert.Equal(1, tournament.Team2.Wins);
    }

    [Fact]
    public void ATeamCountsNoMoreWinsThanDecideTheBestOf()
    {
        Team team = new Team(new SpriteManager(true), Vector2.Zero, FlowDirection.LeftToRight) { BestOf = 3 };
        for (int i = 0; i < 3; i++)
            team.IncrementWins();
        Assert.Equal(2, team.Wins);

        team.Reset();
        Assert.Equal(0, team.Wins);
    }

    [Fact]
    public void ASettingAskedForAndMissingIsWrittenWithItsDefaultAndAnUnreadableNumberTakesTheDefault()
    {
        File.WriteAllText("tournament-test.ini", "TeamSize = two\n");
        pConfigManager config = new pConfigManager("tournament-test.ini", false, true);
        Assert.Equal(4, config.GetValue("TeamSize", 4));
        Assert.Equal(2, config.GetValue("Rows", 2));
        Assert.Contains("Rows = 2", File.ReadAllText("tournament-test.ini"));
        Assert.Contains("TeamSize = two", File.ReadAllText("tournament-test.ini"));

        Assert.Equal(2, new pConfigManager("tournament-test.ini", true, true).GetValue("Rows", 5));
    }

    [Fact]
    public void CrossMenuBarHidesCursorAndFrameCounterUntilEscapeLeavesForTheMenu()
    {
        GameBase.Instance.IsMouseVisible = true;
        GameBase.fpsDisplay.CurrentAlpha = 1;
        CrossMenuBarScreen screen = new CrossMenuBarScreen(GameBase.Instance);
        Assert.False(GameBase.Instance.IsMouseVisible);
        Assert.Equal(0, GameBase.fpsDisplay.CurrentAlpha);
        Assert.True(MusicControl.updateHack);

        Assert.False(KeyboardHandler.DoKeyPressed(Keys.Space));
        Assert.True(KeyboardHandler.DoKeyPressed(Keys.Escape));
        Assert.True(GameBase.Instance.IsMouseVisible);
        Assert.Equal(1, GameBase.fpsDisplay.CurrentAlpha);
        Assert.False(MusicControl.updateHack);
        screen.Dispose();
    }

    /// <summary>
    /// The control panel as Initialize builds it once its server and permission checks passed: the best-of box,
    /// which has the focus, sets both teams' best-of and ignores what is no number.
    /// </summary>
    [Fact]
    public void TheBestOfBoxSetsBothTeamsAndIgnoresWhatIsNoNumber()
    {
        Tournament tournament = new Tournament(GameBase.Instance);
        typeof(Tournament).GetMethod("initializeSprites", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tournament, null);
        try
        {
            foreach (Keys k in new[] { Keys.Back, Keys.Back, Keys.D5 })
                KeyboardHandler.DoKeyPressed(k);
            Assert.Equal(5, tournament.Team1.BestOf);
            Assert.Equal(5, tournament.Team2.BestOf);

            KeyboardHandler.DoKeyPressed(Keys.A);
            Assert.Equal(5, tournament.Team2.BestOf);
            Assert.Equal(3, tournament.Team2.WinsNeeded);
        }
        finally
        {
            tournament.bestofTb.Blur();
        }
    }
}
