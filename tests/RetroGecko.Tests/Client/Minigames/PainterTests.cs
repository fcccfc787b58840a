using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using osu;
using osu.Configuration;
using osu.GameModes.Play.Rulesets.GaldaRexPainter;
using osu.Graphics.Sprites;
using osu.Input;
using Xunit;
using XColor = Microsoft.Xna.Framework.Graphics.Color;

namespace RetroGecko.Tests.Client.Minigames;

[Collection("Client statics")]
public class PainterTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string root = Path.Combine(Path.GetTempPath(), "painter-" + Guid.NewGuid().ToString("N"));
    private readonly GaldaRexPainter painter;

    public PainterTests()
    {
        Directory.CreateDirectory(root);
        Environment.CurrentDirectory = root;
        if (GameBase.Instance == null)
            new GameBase(null);
        GameBase.spriteManager ??= new SpriteManager();
        GameBase.spriteManagerOverlay ??= new SpriteManager();
        GameBase.spriteManagerOverlayHighest ??= new SpriteManager();
        GameBase.content ??= new ResourceContentManager(GameBase.Instance.Services, Resource1.ResourceManager);
        GameBase.Time = 1000;
        ConfigManager.sPainterCanvasSize = PainterCanvasSize.S32;
        ConfigManager.sPainterExportImageFormat = ExportImageFormat.Png;
        ConfigManager.sPainterExportImageSize = ExportImageSize.Original;
        painter = new GaldaRexPainter(GameBase.Instance);
        painter.Initialize();
    }

    public void Dispose()
    {
        painter.Dispose();
        MouseManager.MouseLeft = ButtonState.Released;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
    }

    private object call(string name, params object[] args) =>
        typeof(GaldaRexPainter).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(painter, args);

    private void set(string name, object value) =>
        typeof(GaldaRexPainter).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(painter, value);

    private XColor[] layer => ((XColor[][])typeof(GaldaRexPainter).GetField("layerColors", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(painter))[0];

    /// <summary>
    /// The mouse over a cell of the 32x32 canvas, pressed or not, for one frame.
    /// </summary>
    private void mouse(int x, int y, bool down)
    {
        var view = (Microsoft.Xna.Framework.Rectangle)typeof(GaldaRexPainter).GetField("canvasViewportRect", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(painter);
        MouseManager.MousePosition = new Vector2(view.X + (x + 0.5f) * view.Width / 32f, view.Y + (y + 0.5f) * view.Height / 32f) * GameBase.WindowRatio;
        MouseManager.MouseLeft = down ? ButtonState.Pressed : ButtonState.Released;
        painter.Update();
    }

    [Fact]
    public void A_brush_stroke_and_a_fill_are_exported_as_a_png_with_their_pixels()
    {
        set("brushSize", 1);
        set("currentColorMain", XColor.White);
        mouse(2, 5, true);
        mouse(12, 5, true);
        mouse(12, 5, false);

        call("SetTool", ToolMode.Fill);
        set("currentColorMain", XColor.Red);
        mouse(20, 20, true);
        mouse(20, 20, false);

        string path = (string)call("ExportImage");
        using var png = new Bitmap(path);
        Assert.Equal(32, png.Width);
        Assert.Equal(System.Drawing.Color.White.ToArgb(), png.GetPixel(2, 5).ToArgb());
        Assert.Equal(System.Drawing.Color.White.ToArgb(), png.GetPixel(7, 5).ToArgb());
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), png.GetPixel(20, 20).ToArgb());
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), png.GetPixel(13, 5).ToArgb());
    }

    [Fact]
    public void A_fill_stops_at_another_colour_and_undo_and_redo_restore_the_layer()
    {
        set("brushSize", 1);
        set("currentColorMain", XColor.White);
        mouse(10, 0, true);
        mouse(10, 31, true);
        mouse(10, 31, false);

        call("SetTool", ToolMode.Fill);
        set("currentColorMain", XColor.Blue);
        mouse(3, 3, true);
        mouse(3, 3, false);
        Assert.Equal(XColor.Blue, layer[3 + 20 * 32]);
        Assert.Equal(XColor.White, layer[10 + 20 * 32]);
        Assert.Equal(0, layer[20 + 20 * 32].A);

        call("UndoLastStroke");
        Assert.Equal(0, layer[3 + 20 * 32].A);
        Assert.Equal(XColor.White, layer[10 + 20 * 32]);

        call("RedoLastStroke");
        Assert.Equal(XColor.Blue, layer[3 + 20 * 32]);
    }
}
