using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FloppyBord;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.GameModes.Play.Rulesets.GaldaRexClicker;
using osu.Graphics.Sprites;
using osu.Input;
using Xunit;
using Game = FloppyBord.FloppyBord;

namespace RetroGecko.Tests.Client.Minigames;

[Collection("Client statics")]
public class FloppyBordTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "floppybord-" + Guid.NewGuid().ToString("N"));

    public FloppyBordTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.Time = 1000;
        GaldaRexDatabase.DatabaseVersion = 0;
        GaldaRexDatabase.Initialize();
    }

    public void Dispose()
    {
        InputManager.PressedKeys.Clear();
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private static T field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    private static string state(Game game) => field<object>(game, "state").ToString();

    /// <summary>
    /// One frame of 16 ms, with space held or not.
    /// </summary>
    private static void frame(Game game, bool space)
    {
        InputManager.PressedKeys.Remove(Keys.Space);
        if (space)
            InputManager.PressedKeys.Add(Keys.Space);
        GameBase.ElapsedMilliseconds = 16;
        GameBase.Time += 16;
        game.Update();
    }

    /// <summary>
    /// Flaps (space goes down) whenever the bird falls below the gap of the next pipe, up to the given score; then lets it fall.
    /// </summary>
    private static int playUntilGameOver(Game game, int pipes)
    {
        frame(game, true);
        frame(game, false);
        Assert.Equal("Ready", state(game));
        frame(game, true);
        Assert.Equal("Playing", state(game));
        Level level = field<Level>(game, "level");
        FloppyBordPlayer bird = field<FloppyBordPlayer>(level, "player");
        bool held = true;
        for (int i = 0; i < 20000 && state(game) != "GameOver"; i++)
        {
            Obstacle next = null;
            foreach (Obstacle o in field<List<Obstacle>>(level, "obstacles"))
                if (o.Position.X + o.Width > bird.Position.X - 20 && (next == null || o.Position.X < next.Position.X))
                    next = o;
            bool flap = level.Score < pipes && !held && bird.Velocity.Y > 0 && bird.Position.Y > next.GapCenter + 10;
            held = flap;
            frame(game, flap);
        }
        Assert.Equal("GameOver", state(game));
        return level.Score;
    }

    [Fact]
    public void Flaps_pass_pipes_for_points_a_fall_ends_the_run_and_the_best_score_is_kept_after_a_restart()
    {
        var game = new Game(GameBase.Instance);
        game.Initialize();
        Assert.Equal("Title", state(game));

        int score = playUntilGameOver(game, 3);

        Assert.Equal(3, score);
        Assert.Equal(3, GaldaRexDatabase.FloppyBordHighestScore);
        game.Dispose();
        GaldaRexDatabase.DatabaseSerialize();
        GaldaRexDatabase.FloppyBordHighestScore = 0;
        GaldaRexDatabase.DatabaseVersion = 0;
        GaldaRexDatabase.Initialize();

        game = new Game(GameBase.Instance);
        game.Initialize();
        Assert.Equal(0, playUntilGameOver(game, 0));
        GameOver board = field<GameOver>(game, "gameOver");
        Assert.Equal(3, field<int>(board, "bestScore"));
        Assert.False(field<bool>(board, "isNewHighScore"));
        game.Dispose();
    }
}
