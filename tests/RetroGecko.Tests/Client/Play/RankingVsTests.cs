using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using osu;
using osu.GameModes.Online;
using osu.GameModes.Play;
using osu.GameplayElements.Beatmaps;
using osu.Graphics.Sprites;
using osu_common;
using osu_common.Bancho.Enums;
using osu_common.Bancho.Objects;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// The versus ranking, opened by its mode value as GameBase.createMode makes it, after a match that reported its
/// players' scores.
/// </summary>
[Collection("Client statics")]
public class RankingVsTests : IDisposable
{
    private readonly int oldId = GameBase.User.Id;

    public RankingVsTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.spriteManager ??= new SpriteManager();
    }

    public void Dispose()
    {
        GameBase.Instance.Components.Remove(GameBase.RunningGameMode);
        GameBase.RunningGameMode?.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        GameBase.User.Id = oldId;
        BeatmapManager.Current = null;
        PlayerVs.Reset(null);
    }

    [Fact]
    public void TheMatchsPlayersStandInOrderOfScoreAndTheOwnScoreShowsFirst()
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

        GameBase.ChangeModeInstant(OsuModes.RankingVs, true);
        RankingVs screen = Assert.IsType<RankingVs>(GameBase.RunningGameMode);
        screen.Initialize();
        screen.Update(new GameTime());

        Assert.Equal(new[] { "Player 4", GameBase.User.Name }, Player.scoreBoard.Entries.Select(e => e.name));
        Assert.Equal(1000, screen.score.totalScore);
        Assert.Equal(5, screen.score.maxCombo);
    }
}
