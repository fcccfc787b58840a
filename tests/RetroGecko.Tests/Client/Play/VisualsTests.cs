using System;
using System.Runtime.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.GameModes.Options;
using osu.GameModes.Play;
using osu.GameModes.Play.Components;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Scoring;
using osu.Graphics.OpenGl;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.Input;
using osu.Online.Social;
using Xunit;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// The HUD pieces and widgets of the later versions: the volume dials, the taiko HP bar, the progress ring, the
/// sprite menu, the pause screen's visual settings and the options' log-out spinner.
/// </summary>
[Collection("Client statics")]
public class VisualsTests
{
    public VisualsTests()
    {
        if (GameBase.Instance == null)
            new GameBase(null);
    }

    private static void wheel(int steps) => MouseManager.Update(Vector2.Zero, true, ButtonState.Released, ButtonState.Released, steps, true);

    private static void click(Vector2 at)
    {
        MouseManager.Update(at, true, ButtonState.Pressed, ButtonState.Released, 0, true);
        MouseManager.Update(at, true, ButtonState.Released, ButtonState.Released, 0, true);
    }

    [Fact]
    public void TheFirstWheelStepShowsTheDialsAndTheNextSetsTheMasterVolume()
    {
        int volume = AudioEngine.VolumeUniversal;
        AudioEngine.SetVolumeUniversal(50);
        VolumeControlSetNext set = new VolumeControlSetNext();
        try
        {
            wheel(1);
            Assert.Equal(50, AudioEngine.VolumeUniversal);
            wheel(1);
            Assert.Equal(55, AudioEngine.VolumeUniversal);
            wheel(-3);
            Assert.Equal(40, AudioEngine.VolumeUniversal);

            // While the chat is open the wheel is the chat's.
            ChatEngine.IsVisible = true;
            wheel(1);
            Assert.Equal(40, AudioEngine.VolumeUniversal);
        }
        finally
        {
            ChatEngine.IsVisible = false;
            set.Dispose();
            AudioEngine.SetVolumeUniversal(volume);
        }
    }

    [Fact]
    public void TheTaikoBarStartsEmptyFollowsTheHpAndGlowsWhenFull()
    {
        Player previous = Player.Instance;
        Player.Instance = (Player)FormatterServices.GetUninitializedObject(typeof(Player));
        SpriteManager sprites = new SpriteManager(true);
        try
        {
            HpBarTaiko bar = new HpBarTaiko(sprites);
            bar.Reset();
            Assert.Equal(0, bar.CurrentHp);
            int before = sprites.SpriteList.Count;

            bar.IncreaseCurrentHp(HpBar.HP_BAR_MAXIMUM / 0.06 / 2);
            Assert.Equal(HpBar.HP_BAR_MAXIMUM / 2, bar.CurrentHp, 3);
            Assert.Equal(before, sprites.SpriteList.Count);

            bar.IncreaseCurrentHp(HpBar.HP_BAR_MAXIMUM / 0.06);
            Assert.Equal(HpBar.HP_BAR_MAXIMUM, bar.CurrentHp);
            Assert.True(sprites.SpriteList.Count > before);

            bar.ReduceCurrentHp(10);
            Assert.Equal(HpBar.HP_BAR_MAXIMUM - 0.6, bar.CurrentHp, 3);
        }
        finally
        {
            Player.Instance = previous;
            sprites.Dispose();
        }
    }

    [Fact]
    public void TheRingFillsClockwiseFromTwelveUpToItsProgress()
    {
        byte[] topRight = null, bottomRight = null, left = null;
        using (OsuGlControl form = new OsuGlControl(GraphicsMode.Default, 2, 1, GraphicsContextFlags.Default))
        {
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            int texture = GL.GenTexture(), target = GL.GenFramebuffer();
            GL.BindTexture(TextureTarget.Texture2D, texture);
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, 640, 480, 0, PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            GL.BindFramebuffer(FramebufferTarget.Framebuffer, target);
            GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0, TextureTarget.Texture2D, texture, 0);
            int oldWidth = GameBase.WindowWidth, oldHeight = GameBase.WindowHeight;
            GameBase.WindowWidth = 640;
            GameBase.WindowHeight = 480;
            try
            {
                GlControl.ResetState();
                GlControl.ResetViewport(false);
                GL.ClearColor(0, 0, 0, 1);
                GL.Clear(ClearBufferMask.ColorBufferBit);

                CircularProgressBar ring = new CircularProgressBar { Position = new Vector2(320, 240), Radius = 50, LineWidth = 8, Progress = 0.3f, Colour = Color.White };
                ring.Update();
                ring.Draw();

                byte[] pixel(int x, int y)
                {
                    byte[] rgba = new byte[4];
                    GL.ReadPixels(x, GlControl.Viewport.Bottom - 1 - y, 1, 1, PixelFormat.Rgba, PixelType.UnsignedByte, rgba);
                    return rgba;
                }

                topRight = pixel(320 + 35, 240 - 35);
                bottomRight = pixel(320 + 35, 240 + 35);
                left = pixel(270, 240);
            }
            finally
            {
                GameBase.WindowWidth = oldWidth;
                GameBase.WindowHeight = oldHeight;
            }
        }

        Assert.True(topRight[0] > 200, "an eighth of the way round is filled");
        Assert.Equal(0, bottomRight[0]);
        Assert.Equal(0, left[0]);
    }

    [Fact]
    public void TheSpriteMenuStaysOpenForItsOpeningClickAndClosesOnTheNext()
    {
        SpriteManager sprites = new SpriteManager(true);
        pSpriteMenu menu = new pSpriteMenu(sprites);
        pSpriteMenuItem item = new pSpriteMenuItem(sprites, new pText("item", 10, new Vector2(10, 10), 1, true, Color.White));
        menu.Items.Add(item);
        int blurred = 0;
        menu.OnBlur += (s, e) => blurred++;

        menu.Visible = true;
        click(Vector2.Zero);
        Assert.True(menu.Visible);
        click(Vector2.Zero);
        Assert.False(menu.Visible);
        Assert.Equal(1, blurred);

        menu.ClearItems();
        Assert.DoesNotContain(item.Text, sprites.SpriteList);
    }

    [Fact]
    public void VisualSettingsHoldTheDimBelowSixtyUntilTheMapIsPassed()
    {
        Beatmap previous = BeatmapManager.Current;
        Beatmap map = new Beatmap { DimLevel = 80, DisableSkin = true };
        BeatmapManager.Current = map;
        try
        {
            new FunSpoilerSettings(GameBase.Instance).Dispose();
            Assert.Equal(60, osu.GameplayElements.Events.EventManager.UserDimLevel);
            Assert.False(osu.Graphics.Skinning.SkinManager.IgnoreBeatmapSkin);

            map.Scores.Add(new Score(null, "me", 1000, 10) { count300 = 10, pass = true });
            new FunSpoilerSettings(GameBase.Instance).Dispose();
            Assert.Equal(80, osu.GameplayElements.Events.EventManager.UserDimLevel);
            Assert.True(osu.Graphics.Skinning.SkinManager.IgnoreBeatmapSkin);
        }
        finally
        {
            osu.Graphics.Skinning.SkinManager.IgnoreBeatmapSkin = false;
            BeatmapManager.Current = previous;
        }
    }

    [Fact]
    public void TheOptionsSpinnerLogsOut()
    {
        RetroGecko.Tests.Client.Options.OptionsScreensTests.GraphicsDeviceFor.Tabs();
        osu.GameModes.Menus.Options options = new osu.GameModes.Menus.Options(GameBase.Instance);
        var previous = GameBase.RunningGameMode;
        string user = ConfigManager.sUsername;
        GameBase.RunningGameMode = options;
        OptionSpinner spinner = new OptionSpinner();
        try
        {
            ConfigManager.sUsername = "someone";
            ConfigManager.sPassword = "hash";
            ((pSprite)typeof(OptionSpinner).GetField("spinner", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(spinner)).Click();
            Assert.Equal(string.Empty, (string)ConfigManager.sUsername);
            Assert.Equal(string.Empty, (string)ConfigManager.sPassword);
        }
        finally
        {
            spinner.Dispose();
            options.Dispose();
            GameBase.RunningGameMode = previous;
            ConfigManager.sUsername = user;
        }
    }
}
