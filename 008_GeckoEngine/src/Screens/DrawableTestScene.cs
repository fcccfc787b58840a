/*
 * Demo scene of coloured boxes. It contains a spinning box and a red box at the centre, a purple
 * box in the bottom-right corner, and a moving group at the centre-left. On its first update it
 * also adds a box coloured from the ColourProvider dependency.
 */
using GeckoEngine.Drawables;
using GeckoEngine.Drawables.Shapes;
using GeckoEngine.Extensions;
using GeckoEngine.Graphics;
using System.Drawing;
using System.Numerics;

namespace GeckoEngine.Screens;

public class DrawableTestScene : CompositeDrawable
{
    private bool firstUpdate = true;

    public DrawableTestScene()
    {
        Add(new SpinningBox()
        {
            Width = 256,
            Height = 256,
            Color = Color.HotPink,
            Anchor = Anchor.Centre,
            Origin = Anchor.Centre,
        });

        Add(new Box()
        {
            Width = 128,
            Height = 128,
            Color = Color.Red,
            Anchor = Anchor.Centre,
            Origin = Anchor.Centre,
        });

        Add(new Box()
        {
            Width = 128,
            Height = 128,
            Color = Color.MediumPurple,
            Anchor = Anchor.BottomRight,
            Origin = Anchor.BottomRight,
        });

        // The moving group's children are laid out relative to it; its spinning red box sits 128
        // units below the blue one.
        var moving = new MovingCompositeDrawable
        {
            Anchor = Anchor.CentreLeft,
            Origin = Anchor.Centre
        };
        Add(moving);

        moving.Add(new Box
        {
            Width = 128,
            Height = 128,
            Color = Color.Blue,
            Origin = Anchor.Centre,
        });

        moving.Add(new SpinningBox
        {
            Width = 128,
            Height = 128,
            Color = Color.Red,
            Origin = Anchor.Centre,
            Y = +128,
        });
    }

    public override void Update()
    {
        // Copies the parent's position and size on every tick, so the scene always fills its
        // parent.
        Position = Parent.Position;
        Size = Parent.Size;

        // The dependency box is added on the first update, not in the constructor, and the flag
        // stops it from being added twice.
        if (firstUpdate)
        {
            firstUpdate = false;
            Add(new Box
            {
                Size = new Vector2(128),
                Color = this.Dependencies.MustGet<ColourProvider>().Color,
            });
        }

        base.Update();
    }
}
