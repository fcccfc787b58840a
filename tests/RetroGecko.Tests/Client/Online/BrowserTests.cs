using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using OpenTK.Graphics;
using osu;
using osu.Framework;
using osu.GameModes.Select;
using osu.Graphics.UserInterface;
using osu.Helpers.Forms;
using osu.Input.Handlers;
using Xunit;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace RetroGecko.Tests.Client.Online;

/// <summary>
/// The in-game browser screen over the game window: pages from the web stand-in and from files, their links, and the bookmarks.
/// </summary>
[Collection("Client statics")]
public class BrowserTests : IDisposable
{
    private readonly int port = FreePort.Next();
    private readonly string folder = Path.Combine(Path.GetTempPath(), "browser-" + Guid.NewGuid().ToString("N"));
    private readonly string previousDirectory = Environment.CurrentDirectory;
    private readonly FieldInfo host = typeof(GameBase).GetField("host", BindingFlags.NonPublic | BindingFlags.Instance);
    private readonly WebServer.Server server;

    public BrowserTests()
    {
        Directory.CreateDirectory(folder);
        Environment.CurrentDirectory = folder;
        if (GameBase.Instance == null)
            new GameBase(null);
        host.SetValue(GameBase.Instance, new WindowsGameHost(GameBase.Instance, GraphicsContextFlags.Default));
        GameBase.Form.Show();
        server = new WebServer.Server(port, folder);
        server.Start();
    }

    public void Dispose()
    {
        server.Dispose();
        GameBase.Form.Dispose();
        host.SetValue(GameBase.Instance, null);
        typeof(BookmarksManager).GetField("bookmarks", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Environment.CurrentDirectory = previousDirectory;
        Directory.Delete(folder, true);
    }

    private static void waitFor(dBrowser browser, string text)
    {
        for (int i = 0; i < 500 && !browser.Text.Contains(text); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.Contains(text, browser.Text);
    }

    private static T field<T>(object screen, string name) => (T)typeof(BrowserScreen).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(screen);

    [Fact]
    public void EnterLoadsTheTypedAddressAndSavedBookmarksJoinTheQuickLinks()
    {
        File.WriteAllText(Path.Combine(folder, "infos.json"), "{\"motd\":\"hello from the stand-in\"}");
        Assert.True(BookmarksManager.AddBookmark("Stand-in", $"http://127.0.0.1:{port}/infos"));
        Assert.False(BookmarksManager.AddBookmark("Stand-in", "http://127.0.0.1/other"));
        BookmarksManager.SaveToDisk();
        typeof(BookmarksManager).GetField("bookmarks", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        BrowserScreen screen = new BrowserScreen(GameBase.Instance);
        dBrowser browser = field<dBrowser>(screen, "browser");
        Assert.Same(GameBase.Form, browser.Parent);
        waitFor(browser, Path.Combine("Wiki", "index.html") + "\n\n");

        Assert.Equal($"http://127.0.0.1:{port}/infos", BrowserScreen.quickLinkMapping["Stand-in"]);
        Assert.True(BookmarksManager.BookmarkExists($"http://127.0.0.1:{port}/infos"));
        field<pTextBoxOmniscient>(screen, "urlTextbox").Text = $"http://127.0.0.1:{port}/infos";
        Assert.True(KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter));
        waitFor(browser, "{\"motd\":\"hello from the stand-in\"}");

        field<pTextBoxOmniscient>(screen, "urlTextbox").Text = $"http://127.0.0.1:{port}/missing";
        KeyboardHandler.DoKeyPressed(Microsoft.Xna.Framework.Input.Keys.Enter);
        waitFor(browser, "404");

        screen.Dispose();
        Assert.Empty(GameBase.Form.Controls);
    }

    [Fact]
    public void PageShowsItsTextAndAClickOnALinkLoadsTheLinkedPage()
    {
        File.WriteAllText(Path.Combine(folder, "index.html"), "<html><head><title>x</title><style>p{}</style></head><body><h1>Wiki</h1><p>Read the <a href=\"next.html\">next &amp; last</a> page.</p></body></html>");
        File.WriteAllText(Path.Combine(folder, "next.html"), "<p>the last page</p>");
        using dBrowser browser = new dBrowser(GameBase.Form, new Uri(Path.Combine(folder, "index.html")).AbsoluteUri, Vector2.Zero, new Vector2(400, 200));

        waitFor(browser, "Read the");
        Assert.Equal("Wiki\nRead the next & last page.\n", browser.Text);
        System.Drawing.Point link = browser.GetPositionFromCharIndex(browser.Text.IndexOf("last", StringComparison.Ordinal));
        typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(browser, new object[] { new MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, link.X + 2, link.Y + 2, 0) });
        waitFor(browser, "the last page");
    }
}
