using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using GeckoEngine.Input;
using Microsoft.Xna.Framework.Input;
using osu.Configuration;
using osu.Input;
using osu.Input.Handlers;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace RetroGecko.Tests.Client;

[CollectionDefinition("Client statics", DisableParallelization = true)]
public class ClientStaticsCollection : ICollectionFixture<ClientPorts>
{
}

[Collection("Client statics")]
public class InputTests : IDisposable
{
    /// <summary>
    /// The main window as the player uses it: its key and mouse events.
    /// </summary>
    private sealed class Window : Form
    {
        internal void Key(System.Windows.Forms.Keys key, bool down)
        {
            if (down)
                OnKeyDown(new KeyEventArgs(key));
            else
                OnKeyUp(new KeyEventArgs(key));
        }

        internal void Mouse(int x, int y, bool? down = null)
        {
            MouseEventArgs e = new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0);
            OnMouseMove(e);
            if (down == true)
                OnMouseDown(e);
            else if (down == false)
                OnMouseUp(e);
        }
    }

    private sealed class TestDriver : InputDriver
    {
        internal int Polls;
        internal bool Initializes = true;
        internal bool Disposed;

        public override InputType Type => InputType.Cursor | InputType.Click;
        public override bool IsActive => true;
        public override bool Initialize() => Initializes;
        public override void Poll() => Polls++;
        public override System.Numerics.Vector2 CursorPosition => new System.Numerics.Vector2(100, 50);
        public override MouseButtonState ButtonState => new MouseButtonState { Left = Microsoft.Xna.Framework.Input.ButtonState.Pressed };
        public override void Dispose() => Disposed = true;
    }

    /// <summary>
    /// A touch device as a handler: while active it gives the cursor and a pressed left button.
    /// </summary>
    private sealed class TestTouch : InputHandler, CursorInputHandler
    {
        internal bool Active;

        internal override bool Initialize() => true;
        internal override void Dispose() { }
        internal override void UpdateInput(bool isActive) { }
        internal override bool IsActive => Active;
        internal override int Priority => 2;
        public void SetPosition(Microsoft.Xna.Framework.Vector2 pos) { }
        public Microsoft.Xna.Framework.Vector2 Position => new Microsoft.Xna.Framework.Vector2(200, 100);
        public ButtonState? Left => ButtonState.Pressed;
        public ButtonState? Right => ButtonState.Released;
    }

    private readonly Window window = new Window();
    private readonly List<string> log = new List<string>();

    public InputTests()
    {
        if (osu.GameBase.Instance == null)
            new osu.GameBase(null); // the joystick handler looks for pads on the game's scheduler
        InputManager.Initialize(window);
        InputManager.HandleInput = true;
        KeyboardHandler.OnKeyPressed += pressed;
        KeyboardHandler.OnKeyReleased += released;
        KeyboardHandler.OnKeyRepeat += repeated;
        MouseManager.OnClick += click;
        MouseManager.OnClickUp += clickUp;
    }

    public void Dispose()
    {
        KeyboardHandler.OnKeyPressed -= pressed;
        KeyboardHandler.OnKeyReleased -= released;
        KeyboardHandler.OnKeyRepeat -= repeated;
        MouseManager.OnClick -= click;
        MouseManager.OnClickUp -= clickUp;
        InputManager.UnregisterDriver<TestDriver>();
        window.Dispose();
    }

    private bool pressed(object sender, Keys k)
    {
        log.Add("press " + k);
        return false;
    }

    private bool released(object sender, Keys k)
    {
        log.Add("release " + k);
        return false;
    }

    private bool repeated(object sender, Keys k, bool first)
    {
        log.Add((first ? "first " : "repeat ") + k);
        return false;
    }

    private void click(object sender, EventArgs e) => log.Add("click");

    private void clickUp(object sender, EventArgs e) => log.Add("up");

    [Fact]
    public void WindowKeysReachKeyboardHandlerOnTheNextFrame()
    {
        window.Key(System.Windows.Forms.Keys.A, true);
        Assert.Empty(log);

        InputManager.UpdateFrame();
        Assert.Equal(new[] { "first A", "press A" }, log);
        Assert.True(KeyboardHandler.IsKeyDown(Keys.A));

        log.Clear();
        window.Key(System.Windows.Forms.Keys.A, true);
        window.Key(System.Windows.Forms.Keys.A, false);
        InputManager.UpdateFrame();
        Assert.Equal(new[] { "repeat A", "release A" }, log);
        Assert.False(KeyboardHandler.IsKeyDown(Keys.A));
    }

    [Fact]
    public void AKeyHeldWhenADialogTakesTheKeysIsLetGoAndItsNextPressIsAPress()
    {
        window.Key(System.Windows.Forms.Keys.F6, true);
        InputManager.UpdateFrame();
        typeof(Form).GetMethod("OnLostFocus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { EventArgs.Empty });
        InputManager.UpdateFrame();
        log.Clear();

        window.Key(System.Windows.Forms.Keys.F6, true);
        InputManager.UpdateFrame();

        Assert.Equal(new[] { "first F6", "press F6" }, log);
    }

    [Fact]
    public void LatestHandlerGetsKeysFirstUnlessControlAndShiftAreHeld()
    {
        List<string> got = new List<string>();
        KeyboardHandler.KeyEventHandler first = (s, k) => { got.Add("first"); return true; };
        KeyboardHandler.KeyEventHandler second = (s, k) => { got.Add("second"); return true; };
        KeyboardHandler.OnKeyPressed += first;
        KeyboardHandler.OnKeyPressed += second;
        try
        {
            window.Key(System.Windows.Forms.Keys.B, true);
            InputManager.UpdateFrame();
            Assert.Equal(new[] { "second" }, got);

            window.Key(System.Windows.Forms.Keys.ControlKey, true);
            window.Key(System.Windows.Forms.Keys.ShiftKey, true);
            window.Key(System.Windows.Forms.Keys.C, true);
            InputManager.UpdateFrame();
            Assert.True(InputHandler.ControlPressed);
            Assert.True(KeyboardHandler.ShiftPressed);
            Assert.Equal("first", got[got.Count - 1]);
        }
        finally
        {
            KeyboardHandler.OnKeyPressed -= first;
            KeyboardHandler.OnKeyPressed -= second;
            foreach (System.Windows.Forms.Keys k in new[] { System.Windows.Forms.Keys.B, System.Windows.Forms.Keys.ControlKey, System.Windows.Forms.Keys.ShiftKey, System.Windows.Forms.Keys.C })
                window.Key(k, false);
            InputManager.UpdateFrame();
        }
    }

    [Fact]
    public void InputIsTrackedButNotRaisedWhileHandleInputIsOff()
    {
        InputManager.HandleInput = false;
        window.Key(System.Windows.Forms.Keys.D, true);
        window.Mouse(10, 10, true);
        InputManager.UpdateFrame();

        Assert.Empty(log);
        Assert.True(KeyboardHandler.IsKeyDown(Keys.D));
        Assert.True(InputManager.keyboard.IsKeyDown(Keys.D));

        InputManager.HandleInput = true;
        window.Key(System.Windows.Forms.Keys.D, false);
        window.Mouse(10, 10, false);
        InputManager.UpdateFrame();
    }

    [Fact]
    public void AClickBetweenTwoFramesIsNotLost()
    {
        window.Mouse(320, 240, true);
        window.Mouse(330, 240, false);
        InputManager.UpdateFrame();
        Assert.Equal(new[] { "click" }, log);
        Assert.Equal(ButtonState.Pressed, InputManager.leftButton);
        Assert.Equal(330, InputManager.CursorPoint.X);

        InputManager.UpdateFrame();
        Assert.Equal(new[] { "click", "up" }, log);
        Assert.Equal(ButtonState.Released, InputManager.leftButton);
        Assert.True(InputManager.leftButtonLastBool);
    }

    [Fact]
    public void DisabledMouseButtonsDoNotPlayButTheBoundKeysDo()
    {
        ConfigManager.sMouseDisableButtons = true;
        ConfigManager.sKeyboardBind1 = Keys.Z;
        osu.GameBase.Mode = osu.OsuModes.Play;
        try
        {
            window.Mouse(320, 240, true);
            InputManager.UpdateFrame();
            Assert.Equal(ButtonState.Released, InputManager.leftButton);

            window.Key(System.Windows.Forms.Keys.Z, true);
            InputManager.UpdateFrame();
            Assert.Equal(ButtonState.Pressed, InputManager.leftButton);
        }
        finally
        {
            ConfigManager.sMouseDisableButtons = false;
            osu.GameBase.Mode = osu.OsuModes.Unknown;
            window.Key(System.Windows.Forms.Keys.Z, false);
            window.Mouse(320, 240, false);
            InputManager.UpdateFrame();
        }
    }

    [Fact]
    public void MouseSensitivityScalesThePointersMovesWithinTheWindow()
    {
        int width = osu.GameBase.WindowWidth, height = osu.GameBase.WindowHeight;
        osu.GameBase.WindowWidth = 640;
        osu.GameBase.WindowHeight = 480;
        try
        {
            window.Mouse(100, 100);
            InputManager.UpdateFrame();

            ConfigManager.sMouseSpeed = 2;
            window.Mouse(110, 95);
            InputManager.UpdateFrame();
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(120, 90), InputManager.CursorPosition);

            // the cursor stops at the window's edge
            window.Mouse(500, 100);
            InputManager.UpdateFrame();
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(639, 100), InputManager.CursorPosition);
        }
        finally
        {
            ConfigManager.sMouseSpeed = 1;
            osu.GameBase.WindowWidth = width;
            osu.GameBase.WindowHeight = height;
        }
    }

    [Fact]
    public void RegisteredDriverIsPolledAndTakesTheCursor()
    {
        TestDriver driver = new TestDriver();
        Assert.True(InputManager.RegisterDriver(driver));
        Assert.Same(driver, InputManager.DriverOfType<TestDriver>());

        window.Mouse(5, 5);
        InputManager.UpdateFrame();
        Assert.Equal(1, driver.Polls);
        Assert.Equal(new Microsoft.Xna.Framework.Vector2(100, 50), InputManager.CursorPosition);
        Assert.Equal(new Microsoft.Xna.Framework.Vector2(100, 50), MouseManager.MousePosition);
        Assert.Equal(ButtonState.Pressed, InputManager.leftButton);
        Assert.Equal(new[] { "click" }, log);

        InputManager.UnregisterDriver<TestDriver>();
        Assert.True(driver.Disposed);
        Assert.Null(InputManager.DriverOfType<TestDriver>());
        InputManager.UpdateFrame();
        Assert.Equal(1, driver.Polls);
        Assert.Equal(new Microsoft.Xna.Framework.Vector2(5, 5), InputManager.CursorPosition);
    }

    [Fact]
    public void DriverThatFailsToInitializeIsNotRegistered()
    {
        TestDriver driver = new TestDriver { Initializes = false };
        Assert.False(InputManager.RegisterDriver(driver));
        InputManager.UpdateFrame();
        Assert.Equal(0, driver.Polls);
    }

    [Fact]
    public void HandlersWhosePlatformIsMissingDeclineAndTheKeysStillArrive()
    {
        ConfigManager.sEloTouchscreen = true;
        try
        {
            // No raw input, window touch or Elo driver here: only the keyboard and joystick handlers start.
            InputManager.Initialize(window);
        }
        finally
        {
            ConfigManager.sEloTouchscreen = false;
        }

        List<InputHandler> handlers = (List<InputHandler>)typeof(InputManager).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Contains(handlers, h => h is KeyboardHandler);
        Assert.Contains(handlers, h => h is JoystickHandler);
        Assert.DoesNotContain(handlers, h => h is RawKeyboardHandler || h is TouchHandler || h is EloTouchscreenHandler);

        window.Key(System.Windows.Forms.Keys.P, true);
        window.Key(System.Windows.Forms.Keys.P, false);
        InputManager.UpdateFrame();
        Assert.Contains("press P", log);
    }

    [Fact]
    public void ActiveTouchHandlerTakesTheCursorAndButtons()
    {
        TestTouch touch = new TestTouch { Active = true };
        InputManager.AddHandler(touch);
        try
        {
            window.Mouse(5, 5);
            InputManager.UpdateFrame();
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(200, 100), InputManager.CursorPosition);
            Assert.Equal(ButtonState.Pressed, InputManager.leftButton);
            Assert.Equal(new[] { "click" }, log);

            touch.Active = false;
            InputManager.UpdateFrame();
            Assert.Equal(new Microsoft.Xna.Framework.Vector2(5, 5), InputManager.CursorPosition);
            Assert.Equal(ButtonState.Released, InputManager.leftButton);
        }
        finally
        {
            touch.Active = false;
        }
    }
}
