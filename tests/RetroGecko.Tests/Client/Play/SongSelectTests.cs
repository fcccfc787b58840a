using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using osu;
using osu.GameModes;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.GameModes.Select;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Input.Handlers;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

[Collection("Client statics")]
public class SongSelectTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-select-" + Guid.NewGuid().ToString("N"));
    private readonly SongSelection select;

    public SongSelectTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        writeSong("a", "Alpha Song", "Mapper A");
        writeSong("b", "Beta Tune", "Mapper B");
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.Mode = OsuModes.SelectPlay;
        GameBase.FadeState = FadeStates.Idle;
        InputManager.TextBox.Clear();
        select = new SongSelection(GameBase.Instance);
        select.Initialize();
    }

    public void Dispose()
    {
        select.Dispose();
        InputManager.FullTextFinished();
        BeatmapManager.BeatmapAvailable.Clear();
        BeatmapManager.Current = null;
        GameBase.Mode = OsuModes.Unknown;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static void writeSong(string folder, string title, string creator)
    {
        string dir = Path.Combine(BeatmapManager.SongsDirectory, folder);
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "audio.wav"), new byte[0]);
        File.WriteAllText(Path.Combine(dir, "map.osu"), "osu file format v14\n\n[General]\nAudioFilename: audio.wav\n\n[Metadata]\nTitle:" + title +
            "\nArtist:Someone\nCreator:" + creator + "\nVersion:Normal\n\n[TimingPoints]\n0,500,4,1,0,100,1,0\n\n[HitObjects]\n100,100,1000,1,0\n");
    }

    private string[] shown() => BeatmapTreeManager.MenuItems.Where(i => i.Beatmap != null && !i.SearchHidden).Select(i => i.Beatmap.Title).OrderBy(t => t).ToArray();

    private object field(string name) => typeof(SongSelection).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(select);

    private pSprite tab(TreeSortMode sort) => ((System.Collections.Generic.List<pSprite[]>)field("Tabs")).First(t => t[0].TagNumeric == (int)sort)[0];

    private void type(string text)
    {
        InputManager.TextBox.Text = text;
        select.Update(new GameTime());
    }

    [Fact]
    public void SearchByTitleShowsOnlyMatchesAndEmptySearchShowsAll()
    {
        type("beta");
        Assert.Equal(new[] { "Beta Tune" }, shown());

        type("");
        Assert.Equal(new[] { "Alpha Song", "Beta Tune" }, shown());
    }

    [Fact]
    public void EnterStartsTheMapASearchFoundAfterTheArrowKeysLeftAnotherMapWaiting()
    {
        type("alpha");
        type("");
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Down);
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Down);
        type("beta");
        Assert.Equal("Beta Tune", BeatmapManager.Current.Title);

        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter);
        GameBase.Scheduler.Update();

        Assert.Equal(FadeStates.Out, GameBase.FadeState);
        GameBase.FadeState = FadeStates.Idle;
    }

    [Fact]
    public void EnterInTheChatConsoleIsTheChatsAndStartsNoMap()
    {
        type("beta");
        osu.Online.Social.ChatEngine.Initialize();
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.F8);
        SongSelection opened = new SongSelection(GameBase.Instance);
        opened.Initialize();
        try
        {
            KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter);
            GameBase.Scheduler.Update();

            Assert.Equal(FadeStates.Idle, GameBase.FadeState);
        }
        finally
        {
            KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.F8);
            opened.Dispose();
            GameBase.FadeState = FadeStates.Idle;
        }
    }

    [Fact]
    public void ALineTypedIntoTheChatConsoleStaysOutOfTheSearchAndTypingWithItClosedSearches()
    {
        // Characters as the window hands them on.
        void typeKeys(string text)
        {
            foreach (char c in text)
                typeof(InputManager).GetMethod("textEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { c });
            select.Update(new GameTime());
        }
        osu.Online.Social.ChatEngine.Initialize();
        select.Update(new GameTime());

        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.F8);
        typeKeys("beta");
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.F8);
        select.Update(new GameTime());
        Assert.Equal(new[] { "Alpha Song", "Beta Tune" }, shown());

        typeKeys("beta");
        Assert.Equal(new[] { "Beta Tune" }, shown());
    }

    [Fact]
    public void ARowClickedRightAfterSwitchingToAShorterTabDoesNotReachPastItsList()
    {
        GameBase.FavouritesA.Add(BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Alpha Song").BeatmapChecksum);
        try
        {
            type("beta");
            type("");
            tab(TreeSortMode.FavouritesA).Click();
            BeatmapTreeItem row = Assert.Single(BeatmapTreeManager.MenuItems);

            row.SpriteCollection[0].Click();
        }
        finally
        {
            GameBase.FavouritesA.Clear();
            BeatmapTreeManager.CurrentSortMode = TreeSortMode.All;
        }
    }

    [Fact]
    public void EnterAfterTheArrowKeysAndASortTabStartsTheSelectedMap()
    {
        type("alpha");
        type("");
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Down);
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Down);
        tab(TreeSortMode.Artist).Click();
        try
        {
            KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter);
            GameBase.Scheduler.Update();

            Assert.Equal(FadeStates.Out, GameBase.FadeState);
        }
        finally
        {
            GameBase.FadeState = FadeStates.Idle;
            BeatmapTreeManager.CurrentSortMode = TreeSortMode.All;
        }
    }

    [Fact]
    public void RandomWithNoRowShownLeavesSongSelectRunning()
    {
        ((pCheckbox)field("rankedOnlyCheckbox")).Checked = true;
        ((pSprite)field("buttonRandom")).Click();

        Assert.True(System.Threading.Tasks.Task.Run(() => { select.Update(new GameTime()); select.Update(new GameTime()); }).Wait(5000));
    }

    [Fact]
    public void ASearchSelectsTheOneSongItFindsAlsoWhenThePointerHadPassedOverItsRow()
    {
        type("alpha");
        type("");
        // The pointer resting on a row for a few frames marks it hovered without loading it.
        typeof(SongSelection).GetField("hoverIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(select, BeatmapTreeManager.MenuItems.FindIndex(i => i.Beatmap?.Title == "Beta Tune"));
        type("beta");
        Assert.Equal("Beta Tune", BeatmapManager.Current.Title);
    }

    [Fact]
    public void AMapRowsTitleStaysAboveItsDifficultyLineOnceTheirTextsAreRendered()
    {
        BeatmapTreeItem row = BeatmapTreeManager.MenuItems.First(i => i.Beatmap != null);
        pSprite title = row.SpriteCollection[1], detail = row.SpriteCollection[2];
        title.Update();
        detail.Update();

        Assert.NotNull(title.Texture);
        Assert.True(title.OriginPosition.Y > 0 && detail.OriginPosition.Y < 0);
    }

    [Fact]
    public void KeysTypedAfterSongSelectIsLeftDoNotReachTheNextSearch()
    {
        select.Update(new GameTime());
        select.Dispose();

        // A digit typed in the next screen (the editor's tool keys), as the window hands it on.
        typeof(InputManager).GetMethod("textEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { '1' });

        Assert.Equal(string.Empty, InputManager.TextBox.Text);
    }

    [Fact]
    public void RightClickingALocalScoreKeptBeforeARestartOpensTheScoreDialogWhichExportsItsReplayWithItsFramesAndDeletesIt()
    {
        ScoreManager.InitializeScoreManager();
        BeatmapManager.Current = BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Alpha Song");
        Score score = new Score(BeatmapManager.Current.BeatmapChecksum, "tester", 1000, 10) { date = new DateTime(2020, 1, 1) };
        score.replay.Add(new osu_common.Bancho.Objects.bReplayFrame(100, 1, 2, osu_common.Bancho.Objects.pButtonState.Left1));
        ScoreManager.NewScore(score, false);
        // A restart reads the kept scores back without their frames.
        ScoreManager.InitializeScoreManager();
        score = Assert.Single(BeatmapManager.Current.Scores);
        Assert.Empty(score.replay);
        GameBase.RunningGameMode = select;
        select.ShowScores(false);

        pSprite entry() => ((System.Collections.Generic.List<pSprite>)typeof(SongSelection).GetField("scoreList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(select)).Find(p => p.Tag == score);
        void choose(string option)
        {
            MouseManager.MouseRight = ButtonState.Pressed;
            entry().Click();
            MouseManager.MouseRight = ButtonState.Released;
            Assert.IsType<ScoreDialog>(GameBase.ActiveDialog);
            ((System.Collections.Generic.List<pButton>)typeof(pDialog).GetField("options", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameBase.ActiveDialog)).Find(b => b.Text == option).SpriteCollection[0].Click();
            Assert.Null(GameBase.ActiveDialog);
        }

        choose("Export replay");
        Assert.NotSame(score, InputManager.ReplayScore);
        string[] replays = Directory.GetFiles(Path.Combine(root, "Replays"), "*.osr");
        Assert.Single(replays);
        Assert.Contains("tester", Path.GetFileName(replays[0]));
        // The export holds the frames of the replay kept with the score.
        osu_common.Bancho.Objects.bReplayFrame frame = Assert.Single(ScoreManager.ReadReplayFromFile(replays[0]).replay);
        Assert.Equal(new object[] { 100, 1f, 2f, osu_common.Bancho.Objects.pButtonState.Left1 }, new object[] { frame.time, frame.mouseX, frame.mouseY, frame.buttonState });

        choose("Delete score");
        Assert.Empty(BeatmapManager.Current.Scores);
        Assert.Null(entry());
        ScoreManager.InitializeScoreManager();
        Assert.Empty(BeatmapManager.BeatmapAvailable.Find(b => b.Title == "Alpha Song").Scores);
        GameBase.RunningGameMode = null;
    }

    [Fact]
    public void TheRowsReachTheirPlacesWithinASecondAfterASearchIsCleared()
    {
        type("alpha");
        type("");
        for (int k = 0; k < 60; k++)
            select.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16)));

        float alpha = BeatmapTreeManager.MenuItems.First(i => i.Beatmap?.Title == "Alpha Song").SpriteCollection[0].CurrentPosition.Y;
        float beta = BeatmapTreeManager.MenuItems.First(i => i.Beatmap?.Title == "Beta Tune").SpriteCollection[0].CurrentPosition.Y;
        Assert.True(beta - alpha > 30, alpha + " " + beta);
    }
}
