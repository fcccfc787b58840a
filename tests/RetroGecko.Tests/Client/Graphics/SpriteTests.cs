using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace RetroGecko.Tests.Client;

[Collection("Client statics")]
public class SpriteTests : IDisposable
{
    private readonly int width = GameBase.WindowWidth;
    private readonly int height = GameBase.WindowHeight;

    public SpriteTests()
    {
        GameBase.Time = 0;
        GameBase.WindowWidth = 640;
        GameBase.WindowHeight = 480;
    }

    public void Dispose()
    {
        GameBase.WindowWidth = width;
        GameBase.WindowHeight = height;
        MouseManager.Update(Vector2.Zero, false, ButtonState.Released, ButtonState.Released, 0, true);
    }

    private static pSprite box(int size, FieldTypes field, OriginTypes origin, Vector2 position, float depth)
    {
        return new pSprite(new pTexture(size, size), field, origin, ClockTypes.Game, position, depth, true, Color.White);
    }

    private static void mouse(Vector2 position, bool down)
    {
        ButtonState left = down ? ButtonState.Pressed : ButtonState.Released;
        MouseManager.Update(position, true, left, ButtonState.Released, 0, true);
    }

    [Fact]
    public void TransformationsEaseHoldAndPreset()
    {
        pSprite sprite = box(10, FieldTypes.Window, OriginTypes.TopLeft, Vector2.Zero, 0.5f);
        sprite.Transformations.Add(new Transformation(Vector2.Zero, new Vector2(100, 0), 0, 1000, EasingTypes.Out));
        sprite.Transformations.Add(new Transformation(TransformationType.Scale, 3, 1, 2000, 3000));

        GameBase.Time = 500;
        sprite.Update();
        Assert.Equal(75, sprite.CurrentPosition.X, 3);
        // A value whose first change is still to come shows that change's start value.
        Assert.Equal(3, sprite.CurrentScale);

        GameBase.Time = 1200;
        sprite.Update();
        Assert.Equal(100, sprite.CurrentPosition.X);
        Assert.Single(sprite.Transformations);
    }

    [Fact]
    public void LoopingTransformationRepeatsAndFinishedSpriteIsDiscarded()
    {
        pSprite looping = box(10, FieldTypes.Window, OriginTypes.TopLeft, Vector2.Zero, 0.5f);
        looping.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, 0, 100) { Loop = true, LoopDelay = 100 });
        pSprite fading = box(10, FieldTypes.Window, OriginTypes.TopLeft, Vector2.Zero, 0.5f);
        fading.AlwaysDraw = false;
        fading.FadeOut(100);

        SpriteManager manager = new SpriteManager();
        manager.Add(looping);
        manager.Add(fading);

        GameBase.Time = 450;
        manager.Update();

        Assert.Equal(0.5f, looping.CurrentAlpha, 3);
        Assert.Equal(new[] { looping }, manager.SpriteList);
    }

    [Fact]
    public void TopmostClickableSpriteTakesHoverAndClick()
    {
        pSprite back = box(100, FieldTypes.Window, OriginTypes.TopLeft, Vector2.Zero, 0.2f);
        pSprite front = box(100, FieldTypes.Window, OriginTypes.TopLeft, new Vector2(50, 50), 0.8f);
        pSprite middle = box(10, FieldTypes.Window, OriginTypes.TopLeft, new Vector2(500, 0), 0.5f);
        pSprite other = box(640, FieldTypes.Window, OriginTypes.TopLeft, Vector2.Zero, 0.1f);
        int backClicks = 0, frontClicks = 0, otherClicks = 0;
        back.IsClickable = front.IsClickable = other.IsClickable = true;
        back.OnClick += delegate { backClicks++; };
        front.OnClick += delegate { frontClicks++; };
        other.OnClick += delegate { otherClicks++; };

        SpriteManager manager = new SpriteManager();
        manager.Add(front);
        manager.Add(back);
        manager.Add(middle);
        SpriteManager below = new SpriteManager();
        below.Add(other);

        Assert.Equal(new[] { back, middle, front }, manager.SpriteList);

        mouse(new Vector2(75, 75), false);
        manager.Update();
        Assert.True(front.Hovering);
        Assert.False(back.Hovering);

        mouse(new Vector2(75, 75), true);
        manager.Update();
        below.Update();
        Assert.Equal((0, 1, 0), (backClicks, frontClicks, otherClicks));

        // A sprite that catches clicks universally takes one that another manager has taken.
        other.CatchUniversal = true;
        mouse(new Vector2(75, 75), false);
        mouse(new Vector2(75, 75), true);
        manager.Update();
        below.Update();
        Assert.Equal((0, 2, 1), (backClicks, frontClicks, otherClicks));
    }

    [Fact]
    public void FieldsPlaceTheStandardFieldInAWideWindow()
    {
        GameBase.WindowWidth = 1280;
        GameBase.WindowHeight = 720;
        SpriteManager legacy = new SpriteManager();
        SpriteManager aware = new SpriteManager(true);

        // 640x480 scaled by 1.5 is 960 wide: a legacy manager centres it, 160 pixels in.
        pSprite centred = box(20, FieldTypes.Standard, OriginTypes.Centre, new Vector2(320, 240), 0.5f);
        Assert.True(centred.HitTest(new Vector2(640, 360), legacy));
        Assert.True(centred.HitTest(new Vector2(480, 360), aware));
        Assert.False(centred.HitTest(new Vector2(480 + 16, 360), aware));

        pSprite right = box(20, FieldTypes.StandardSnapRight, OriginTypes.BottomRight, new Vector2(640, 480), 0.5f);
        Assert.True(right.HitTest(new Vector2(1279, 719), aware));
        Assert.False(right.HitTest(new Vector2(1279, 719 - 30), aware));

        // The play field's objects sit where the gamefield's position is shown and clicked.
        pSprite circle = box(20, FieldTypes.Gamefield, OriginTypes.Centre, new Vector2(0, 0), 0.5f);
        Vector2 shown = GameBase.GamefieldToDisplay(Vector2.Zero);
        Assert.True(circle.HitTest(shown, aware));
        Assert.False(circle.HitTest(shown + new Vector2(20, 0), aware));

        // Art at twice the resolution covers half as many field units.
        pSprite hiRes = box(40, FieldTypes.Native, OriginTypes.TopLeft, new Vector2(10, 10), 0.5f);
        hiRes.Texture.DpiScale = 2;
        Assert.True(hiRes.HitTest(new Vector2(29, 29), aware));
        Assert.False(hiRes.HitTest(new Vector2(31, 29), aware));
    }

    [Fact]
    public void ATextOfSkinFontCharactersIsDrawn()
    {
        // The realtime pp counter's text, one skin image per character.
        pSpriteText pp = new pSpriteText("12pp", "score", 0, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, Vector2.Zero, 1, true, Color.White);
        Assert.Equal(UpdateResult.Visible, pp.Update());
    }
}
