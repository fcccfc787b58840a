/*
 * Test mode that marks loading complete, mounts a DrawableTestScene in the root scene graph, opens
 * a hierarchy window on that root and returns to the menu on Escape. Dispose unsubscribes the key
 * handler and removes the scene.
 */
using GeckoEngine.Gui.Windows;
using GeckoEngine.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using osu.Input.Handlers;

namespace osu.GameModes.Test;

public class TestDrawables : DrawableGameComponent
{
    private readonly DrawableTestScene _drawable;

    public TestDrawables(Game game)
        : base(game)
    {
        GameBase.LoadComplete();
        _drawable = new DrawableTestScene();
        GameBase.Instance.Root.Add(_drawable);
        GameBase.Instance.Gui.AddWindow(new SceneHierarchyWindow(GameBase.Instance, GameBase.Instance.Root));
        KeyboardHandler.OnKeyPressed += KeyboardHandler_OnKeyPressed;
    }

    protected override void Dispose(bool disposing)
    {
        KeyboardHandler.OnKeyPressed -= KeyboardHandler_OnKeyPressed;
        GameBase.Instance.Root.Remove(_drawable);
        base.Dispose(disposing);
    }

    private bool KeyboardHandler_OnKeyPressed(object sender, Keys k)
    {
        if (k == Keys.Escape)
        {
            GameBase.ChangeMode(OsuModes.Menu);
            // Returning true reports the key as handled; other keys return false.
            return true;
        }
        return false;
    }
}
