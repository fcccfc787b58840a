/*
 * Top of the drawable tree. Each update it resizes itself to the back buffer before updating its
 * children, and it hands out the game's dependencies instead of its own.
 */
using GeckoEngine.Dependencies;
using GeckoEngine.Dependencies.Containers;

namespace GeckoEngine.Drawables;

public class RootDrawable(GeckoGame game) : CompositeDrawable
{
    public override void Update()
    {
        var presentation = game.GraphicsDevice.PresentationParameters;

        Width = presentation.BackBufferWidth;
        Height = presentation.BackBufferHeight;

        base.Update();
    }

    /// <summary>
    /// Anchors the dependency chain, so descendants without their own container don't reach the
    /// broken-chain error.
    /// </summary>
    public override IDependencyContainer Dependencies => game.Dependencies;

    public override IStoresDependencyContainer ParentDependencyContainer => game.ParentDependencyContainer;
}
