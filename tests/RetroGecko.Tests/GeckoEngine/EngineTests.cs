using System.Linq;
using GeckoEngine;
using GeckoEngine.Configuration;
using GeckoEngine.Drawables;
using GeckoEngine.Drawables.Shapes;
using GeckoEngine.Gui.Windows;
using GeckoEngine.Screens;
using Xunit;
using Color = System.Drawing.Color;

namespace RetroGecko.Tests.Engine;

public class EngineTests
{
    [Fact]
    public void GameRunsTheTestSceneAndHierarchyWindowUntilAScheduledExit()
    {
        var game = new GeckoGame(new GeckoEngineConfig());
        var scene = new DrawableTestScene();
        game.Root.Add(scene);
        var hierarchy = new SceneHierarchyWindow(game, scene);
        game.Gui.AddWindow(hierarchy);
        bool drawTaskRan = false;
        game.GraphicsScheduler.Add(() => drawTaskRan = true, forceScheduled: true);

        // Timed from the first tick, after the window has been added.
        bool highlightShown = false;
        game.Scheduler.Add(() =>
        {
            game.Scheduler.Add(() => highlightShown = game.Root.Children.OfType<HighlightDrawable>().Any(), 40);
            game.Scheduler.Add(hierarchy.Close, 80);
            game.Scheduler.Add(game.Exit, 160);
        }, forceScheduled: true);

        game.Run();

        // The scene fills the root, which takes the back buffer's size, and its first update added a
        // box coloured by the ColourProvider the game registered.
        Assert.Equal(new System.Numerics.Vector2(800, 480), scene.Size);
        Assert.Equal(Color.Fuchsia, Assert.IsType<Box>(scene.Children.Last()).Color);
        Assert.True(drawTaskRan);

        // The window laid out the scene with its highlight in the root, and took it out on closing.
        Assert.True(highlightShown);
        Assert.False(hierarchy.IsOpen);
        Assert.DoesNotContain(game.Root.Children, d => d is HighlightDrawable);
    }
}
