using System;
using Microsoft.Xna.Framework;
using osu;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Input.Handlers;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client.Widgets;

/// <summary>
/// The widgets on a 640x480 window (one field unit per pixel), answering the mouse as MouseManager
/// reports it and the keyboard as KeyboardHandler does.
/// </summary>
[Collection("Client statics")]
public class WidgetTests : IDisposable
{
    private readonly int width = GameBase.WindowWidth, height = GameBase.WindowHeight;
    private readonly SpriteManager sm = new SpriteManager(true);

    public WidgetTests()
    {
        GameBase.WindowWidth = 640;
        GameBase.WindowHeight = 480;
        mouse(-100, -100, false);
    }

    public void Dispose()
    {
        mouse(-100, -100, false);
        pTextBox.Focused = null;
        GameBase.WindowWidth = width;
        GameBase.WindowHeight = height;
    }

    private void mouse(float x, float y, bool down)
    {
        ButtonState b = down ? ButtonState.Pressed : ButtonState.Released;
        MouseManager.Update(new Vector2(x, y), true, b, ButtonState.Released, 0, true);
        sm.Update();
    }

    private void click(float x, float y)
    {
        mouse(x, y, false);
        mouse(x, y, true);
        mouse(x, y, false);
    }

    [Fact]
    public void ClickOnButtonRunsItsActionAndDisabledButtonDoesNot()
    {
        int clicks = 0;
        pButton button = new pButton("go", new Vector2(100, 100), new Vector2(120, 30), 1, Microsoft.Xna.Framework.Graphics.Color.Green, (s, e) => clicks++) { SoundsEnabled = false };
        sm.Add(button.SpriteCollection);

        click(50, 50);
        Assert.Equal(0, clicks);
        click(150, 110);
        Assert.Equal(1, clicks);

        button.Enabled = false;
        click(150, 110);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void WhiteButtonCaptionIsBlackAndColouredButtonCaptionWhite()
    {
        pButton cancel = new pButton("Cancel", new Vector2(100, 100), new Vector2(300, 25), 0.6f, Microsoft.Xna.Framework.Graphics.Color.White, null);
        pButton clear = new pButton("Clear", new Vector2(100, 130), new Vector2(300, 25), 0.6f, Microsoft.Xna.Framework.Graphics.Color.Pink, null);

        Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.Black, cancel.TextColour);
        Assert.Equal(Microsoft.Xna.Framework.Graphics.Color.White, clear.TextColour);
    }

    [Fact]
    public void CheckboxTogglesOnClickAndReportsButQuietChangeIsNotReported()
    {
        pCheckbox checkbox = new pCheckbox(sm, "option", new Vector2(10, 10), 0.8f, false);
        bool? reported = null;
        checkbox.OnCheckChanged += (s, status) => reported = status;

        click(15, 18);
        Assert.True(checkbox.Checked);
        Assert.True(reported);

        reported = null;
        checkbox.SetStatusQuietly(false);
        Assert.False(checkbox.Checked);
        Assert.Null(reported);
    }

    [Fact]
    public void DraggingSliderSetsValueClampedToItsEnds()
    {
        pSliderBar slider = new pSliderBar(sm, 0, 100, 50, new Vector2(100, 200), 200);
        sm.Update(); // shown, as a drawn screen shows it
        int changes = 0;
        slider.ValueChanged += (s, e) => changes++;
        try
        {
            mouse(150, 200, true);
            Assert.Equal(25, slider.current, 3);

            mouse(600, 205, true);
            Assert.Equal(100, slider.current);
            mouse(20, 205, true);
            Assert.Equal(0, slider.current);
            mouse(20, 205, false);
            Assert.Equal(3, changes);

            // Once released, dragging elsewhere leaves it alone.
            mouse(400, 400, true);
            mouse(200, 200, true);
            Assert.Equal(0, slider.current);
        }
        finally
        {
            slider.Dispose();
        }
    }

    [Fact]
    public void TypedTextReachesFocusedBoxAndLengthLimitHolds()
    {
        pTextBox box = new pTextBox(string.Empty, 14, new Vector2(40, 300), 300, 1) { LengthLimit = 3 };
        pTextBox other = new pTextBox("x", 14, new Vector2(40, 350), 300, 1);
        int changes = 0;
        box.OnChange += (s, n) => changes++;
        try
        {
            box.Focus(false);
            foreach (Keys k in new[] { Keys.A, Keys.B, Keys.C, Keys.D, Keys.E })
                KeyboardHandler.DoKeyPressed(k);

            Assert.Equal("abc", box.Text);
            Assert.Equal(3, changes);
            Assert.Equal("x", other.Text);

            KeyboardHandler.DoKeyPressed(Keys.Back);
            Assert.Equal("ab", box.Text);

            box.Blur();
            Assert.False(KeyboardHandler.DoKeyPressed(Keys.F));
            Assert.Equal("ab", box.Text);
        }
        finally
        {
            box.Dispose();
            other.Dispose();
        }
    }

    [Fact]
    public void EnterInABoxWhoseCommitNobodyTakesGoesOnToTheScreen()
    {
        pTextBox box = new pTextBox(string.Empty, 14, new Vector2(40, 300), 300, 1);
        bool heard = false;
        KeyboardHandler.KeyEventHandler screen = (s, k) => heard = k == Keys.Enter;
        KeyboardHandler.OnKeyPressed += screen;
        try
        {
            box.Focus(false);
            KeyboardHandler.DoKeyPressed(Keys.Enter);
            Assert.True(heard);
        }
        finally
        {
            KeyboardHandler.OnKeyPressed -= screen;
            box.Dispose();
        }
    }

    [Fact]
    public void PasswordBoxKeepsTextButShowsMask()
    {
        pTextBoxPassword box = new pTextBoxPassword(14, new Vector2(40, 300), 300, 1);
        try
        {
            box.Focus(false);
            KeyboardHandler.DoKeyPressed(Keys.Q);
            KeyboardHandler.DoKeyPressed(Keys.D1);
            Assert.Equal("q1", box.Text);
            Assert.Equal(2, box.Box.Text.Length);
            Assert.DoesNotContain("q", box.Box.Text);
        }
        finally
        {
            box.Dispose();
        }
    }

    [Fact]
    public void ScrollingStopsAtBothEndsOfTheContent()
    {
        pScrollableArea area = new pScrollableArea(new Rectangle(0, 0, 200, 100), new Vector2(200, 300), true);
        try
        {
            area.ScrollToY(1000, false);
            Assert.Equal(200, area.ScrollPosition.Y);
            Assert.Equal(200, area.SpriteManager.ViewOffset.Y);

            area.ScrollToY(-50, false);
            Assert.Equal(0, area.ScrollPosition.Y);

            area.ScrollToY(120, false);
            Assert.Equal(120, area.ScrollPosition.Y);
        }
        finally
        {
            area.Dispose();
        }
    }
}
