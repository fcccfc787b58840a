using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Widgets;

/// <summary>
/// A sprite's ToolTip shows beside the cursor, over everything, while the sprite is hovered.
/// </summary>
[Collection("Client statics")]
public class TooltipTests
{
    [Fact]
    public void HoveringASpriteWithATooltipShowsItsTextUntilTheHoverIsLost()
    {
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        pSprite button = new pSprite(GameBase.WhitePixel, Vector2.Zero, 1, true, Color.White) { ToolTip = "Switch to local scoreboard" };

        button.Hover();
        pTooltip tooltip = (pTooltip)typeof(GameBase).GetField("tooltip", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal("Switch to local scoreboard", tooltip.Text);
        Assert.True(tooltip.IsActive);

        button.HoverLost();
        Assert.False(tooltip.IsActive);
    }

    [Fact]
    public void AScreenLeftWhileItsSpriteIsHoveredTakesTheTooltipAway()
    {
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        SpriteManager screen = new SpriteManager();
        pSprite score = new pSprite(GameBase.WhitePixel, Vector2.Zero, 1, true, Color.White) { ToolTip = "Achieved on ..." };
        screen.CurrentHoverSprite = score;
        score.Hover();

        screen.Dispose();
        pTooltip tooltip = (pTooltip)typeof(GameBase).GetField("tooltip", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.False(tooltip.IsActive);
    }
}
