using Microsoft.Xna.Framework;
using osu;
using osu.GameModes.Edit;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Edit;

public partial class EditorTests
{
    [Fact]
    public void DesignViewShrinksTheFieldToItsWidthAndComposeRestoresIt()
    {
        float ratio = GameBase.WindowRatio;
        Assert.Equal(ratio, GameBase.GamefieldRatio);

        editor.LoadMenu(Editor.Menus.Design);
        Assert.Equal(ratio * 400 / 512, GameBase.GamefieldRatio, 4);
        Assert.Equal((int)(400 * ratio), GameBase.GamefieldWidth);

        // The circles are drawn, and clicked, on the smaller field.
        pSprite circle = ((HitCircleOsu)manager.hitObjects[0]).SpriteHitCircle;
        Vector2 shown = GameBase.GamefieldToDisplay(new Vector2(100, 100));
        Assert.Equal(shown, circle.FieldToWindow(circle.CurrentPosition, false));
        Assert.Equal(GameBase.GamefieldRatio * circle.CurrentScale, circle.DrawScale.X, 4);
        Assert.Equal(new Vector2(100, 100), GameBase.DisplayToGamefield(shown));

        editor.LoadMenu(Editor.Menus.Compose);
        Assert.Equal(ratio, GameBase.GamefieldRatio);
    }
}
