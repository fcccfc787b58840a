using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Threading;
using Timer = System.Threading.Timer;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using osu;
using osu.Audio;
using osu.Configuration;
using osu.Forms.Editor;
using osu.GameModes.Edit;
using osu.GameModes.Edit.Forms;
using osu.GameplayElements.Beatmaps;
using osu.IPC;
using osu.ReplayRendering;
using Xunit;
using XColor = Microsoft.Xna.Framework.Graphics.Color;

namespace RetroGecko.Tests.Client.Edit;

/// <summary>
/// The editor's forms that nothing on its menu bar opens, made and driven as the program would: the grid line
/// settings, the property transformer of timing points, and the submission window that Alt+S opens.
/// </summary>
[Collection("Client statics")]
public class EditorFormsTests : IDisposable
{
    private const string map = "osu file format v14\n\n[General]\nAudioFilename: audio.mp3\n\n[Metadata]\nTitle:Forms\nArtist:Someone\nCreator:Tester\nVersion:Normal\n\n" +
        "[Difficulty]\nHPDrainRate:5\nCircleSize:4\nOverallDifficulty:5\nApproachRate:5\nSliderMultiplier:1.4\nSliderTickRate:1\n\n" +
        "[TimingPoints]\n0,500,4,1,0,80,1,0\n2000,-50,4,1,0,60,0,0\n\n[HitObjects]\n100,100,1000,5,0\n200,100,1500,1,0\n";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-editorforms-" + Guid.NewGuid().ToString("N"));
    private readonly Editor editor;
    private readonly System.Drawing.Color colour1 = ConfigManager.sGridLineColor1, colour2 = ConfigManager.sGridLineColor2;
    private readonly int angle = ConfigManager.sGridRotationAngle;
    private Form form;

    public EditorFormsTests()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), map);
        BeatmapManager.Current = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        if (GameBase.Instance == null)
            new GameBase(null);
        if (GameBase.graphics == null)
            GameBase.graphics = (GraphicsDeviceManager)typeof(GeckoEngine.GeckoGame).GetProperty("Graphics", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameBase.Instance);
        GameBase.FadeState = FadeStates.Idle;
        editor = new Editor(GameBase.Instance);
        GameBase.RunningGameMode = editor;
        editor.Initialize();
    }

    public void Dispose()
    {
        form?.Dispose();
        editor.Dispose();
        ConfigManager.sGridLineColor1 = colour1;
        ConfigManager.sGridLineColor2 = colour2;
        ConfigManager.sGridRotationAngle = angle;
        Editor.UpdateGridColors();
        GameBase.RunningGameMode = null;
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private static T field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

    private static XColor gridColour(string name) => (XColor)typeof(Editor).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    private T show<T>(T f) where T : Form
    {
        form = f;
        f.Show();
        Application.DoEvents();
        return f;
    }

    [Fact]
    public void ColoursAndAnAngleSetInTheGridLineSettingsReachTheEditorsGrid()
    {
        GridLineSettings settings = show(new GridLineSettings());
        field<TextBox>(settings, "textBoxAlpha1").Text = "200";
        field<TextBox>(settings, "textBoxAlpha2").Text = "10";
        field<TextBox>(settings, "angle").Text = "45";
        field<Button>(settings, "buttonOK").PerformClick();

        Assert.Equal(new XColor(colour1.R, colour1.G, colour1.B, 200), gridColour("gridColour1"));
        Assert.Equal(new XColor(colour2.R, colour2.G, colour2.B, 10), gridColour("gridColour2"));
        Assert.Equal(45, ConfigManager.sGridRotationAngle);
    }

    [Fact]
    public void AnAngleOutOfRangeBlocksOkAndCancelBringsBackTheAngleItShowedWith()
    {
        ConfigManager.sGridRotationAngle = 30;
        GridLineSettings settings = show(new GridLineSettings());
        TextBox box = field<TextBox>(settings, "angle");

        box.Text = "181";
        Assert.False(field<Button>(settings, "buttonOK").Enabled);
        box.Text = "-90";
        Assert.Equal(-90, ConfigManager.sGridRotationAngle);

        field<Button>(settings, "buttonCancel").PerformClick();
        Assert.Equal(30, ConfigManager.sGridRotationAngle);
    }

    private static TextBox box(PropertyTransformer transformer, int row, string name) =>
        field<TextBox>(field<Array>(transformer, "propertyComponents").GetValue(row), name);

    [Fact]
    public void AnExpressionAppliedThroughThePropertyTransformerChangesTheChosenTimingPoints()
    {
        ControlPoint timing = AudioEngine.TimingPoints[0], inherited = AudioEngine.TimingPoints[1];
        PropertyTransformer transformer = show(new PropertyTransformer(editor, AudioEngine.TimingPoints.ToList()));
        box(transformer, 0, "tbMultiplier").Text = "3/2";
        box(transformer, 2, "tbAdditive").Text = "(2+3)*2";
        field<Button>(transformer, "btnOk").PerformClick();

        Assert.Equal(60000.0 / 180, timing.beatLength, 6);
        Assert.Equal(-50, inherited.beatLength);
        Assert.Equal(new[] { 90, 70 }, new[] { timing.volume, inherited.volume });
        Assert.True(editor.Dirty);
    }

    [Fact]
    public void ASliderVelocitySetOnATimingPointAddsItsInheritedPointRightAfterIt()
    {
        PropertyTransformer transformer = show(new PropertyTransformer(editor, new List<ControlPoint> { AudioEngine.TimingPoints[0] }));
        box(transformer, 1, "tbMultiplier").Text = "2";
        field<Button>(transformer, "btnOk").PerformClick();

        Assert.Equal(new[] { 0d, 0, 2000 }, AudioEngine.TimingPoints.Select(p => p.offset));
        Assert.Equal(-50, AudioEngine.TimingPoints[1].beatLength);
    }

    [Fact]
    public void AnExpressionThatIsNoNumberBlocksOk()
    {
        PropertyTransformer transformer = show(new PropertyTransformer(editor, AudioEngine.TimingPoints.ToList()));
        Button ok = field<Button>(transformer, "btnOk");

        box(transformer, 1, "tbMultiplier").Text = "2*";
        Assert.False(ok.Enabled);
        box(transformer, 1, "tbMultiplier").Text = "'a'";
        Assert.False(ok.Enabled);
        box(transformer, 1, "tbMultiplier").Text = "1/4";
        Assert.True(ok.Enabled);
    }

    [Fact]
    public void ManualTimingBeforeTheFirstSectionChangesThatSection()
    {
        AudioEngine.Time = -100;
        TimingEntry entry = show(new TimingEntry());
        Assert.Equal(0, field<NumericUpDown>(entry, "offset").Value);
        field<NumericUpDown>(entry, "bpm").Value = 150;
        entry.AcceptButton.PerformClick();

        Assert.Equal(2, AudioEngine.TimingPoints.Count);
        Assert.Equal(400, AudioEngine.TimingPoints[0].beatLength, 6);
    }

    [Fact]
    public void TheSongSetupChangesTheMetadataAndDifficultyThatTheSaveWrites()
    {
        System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer { Interval = 50 };
        driver.Tick += (s, e) =>
        {
            Form setup = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Song Setup");
            if (setup == null)
                return;
            driver.Stop();
            object shown = setup.Controls.OfType<PropertyGrid>().Single().SelectedObject;
            System.ComponentModel.TypeDescriptor.GetProperties(shown)["Title"].SetValue(shown, "Renamed");
            System.ComponentModel.TypeDescriptor.GetProperties(shown)["CircleSize"].SetValue(shown, 6.5f);
            setup.Close();
        };
        driver.Start();
        editor.ShowSongSetup();
        driver.Dispose();
        editor.SaveFile();

        Beatmap reread = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        reread.ApplySections(reread.ReadSections());
        Assert.Equal("Renamed", reread.Title);
        Assert.Equal(6.5f, reread.DifficultyCircleSize);
    }

    [Fact]
    public void ASubmissionFromTheEditorUploadsTheSetAndEndsInTheWindowsResult()
    {
        string data = root + "-web";
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string host = ConfigManager.sWebHost;
        bool openTopic = ConfigManager.sLoadSubmittedThread;
        ConfigManager.sWebHost = "http://127.0.0.1:" + port;
        ConfigManager.sLoadSubmittedThread = false;
        BeatmapManager.BeatmapAvailable.Add(BeatmapManager.Current);
        List<string> statuses = new List<string>();
        int step = 0;
        System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer { Interval = 50 };
        // The user presses Upload Files, then Submit once the files are up.
        driver.Tick += (s, e) =>
        {
            BeatmapSubmissionSystem window = Application.OpenForms.OfType<BeatmapSubmissionSystem>().FirstOrDefault();
            if (window == null)
                return;
            if (step == 0)
            {
                field<Label>(window, "status").TextChanged += (l, _) => statuses.Add(((Label)l).Text);
                field<Button>(window, "buttonUpload").PerformClick();
            }
            else if (step < 600 && field<Button>(window, "buttonSubmit").Enabled)
            {
                step = 600;
                field<Button>(window, "buttonSubmit").PerformClick();
            }
            else if (++step == 1200)
                window.Close();
            step = Math.Max(step, 1);
        };
        // Mono's WindowsFormsSynchronizationContext posts to one control, made on the thread that first needed it: the window's
        // BackgroundWorker reports each step's end there, so for this run it is a control of this test's thread, whose loop the window runs.
        FieldInfo marshal = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
        Control earlier = (Control)marshal.GetValue(null), here = new Control();
        here.CreateControl();
        marshal.SetValue(null, here);
        try
        {
            using WebServer.Server server = new WebServer.Server(port, data);
            server.Start();
            driver.Start();
            editor.Submit();
        }
        finally
        {
            marshal.SetValue(null, earlier);
            here.Dispose();
            driver.Dispose();
            ConfigManager.sWebHost = host;
            ConfigManager.sLoadSubmittedThread = openTopic;
            BeatmapManager.BeatmapAvailable.Clear();
        }

        Assert.Contains("Files uploaded!", statuses);
        Assert.Equal("Posted to forums!", statuses.Last());
        // The set's package became its download, and its post names the set.
        using (ICSharpCode.SharpZipLib.Zip.ZipFile package = new ICSharpCode.SharpZipLib.Zip.ZipFile(Path.Combine(data, "d", "1.osz")))
            Assert.True(package.FindEntry("map.osu", true) >= 0);
        Assert.StartsWith("Someone - Forms\n", File.ReadAllText(Path.Combine(data, "bss", "1.txt")));
        Directory.Delete(data, true);
    }
}

/// <summary>
/// The editor's screen recorder window in the running game: a recording begun as its Record button does is
/// written frame by frame from the drawn screen, and closing the window stops it.
/// </summary>
[Collection("Client statics")]
public class ScreenRecordWindowTests : IDisposable
{
    private readonly string oldDirectory = Environment.CurrentDirectory;
    private readonly string oldConfig = ConfigManager.ConfigFilePath;
    private readonly GameBase oldGame = GameBase.Instance;
    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-record-" + Guid.NewGuid().ToString("N"));
    private readonly string temp = Path.Combine(osu.Constants.General.rendererDirectory, "Temp");

    public ScreenRecordWindowTests()
    {
        Directory.CreateDirectory(Path.Combine(root, "Songs"));
        Environment.CurrentDirectory = root;
        ConfigManager.ConfigFilePath = Path.Combine(root, "osu!.test.cfg");
        File.WriteAllText(ConfigManager.ConfigFilePath, "sUsername = tester\n");
        if (Directory.Exists(temp))
            Directory.Delete(temp, true);
    }

    public void Dispose()
    {
        using (new IPCClient())
        {
        }
        GameBase.Instance = oldGame;
        GameBase.RunningGameMode?.Dispose();
        GameBase.RunningGameMode = null;
        GameBase.Mode = OsuModes.Unknown;
        GameBase.FadeState = FadeStates.Idle;
        ConfigManager.sEditorRecorderFormat.Value = ScreenRecordController.EditorRecorderFormat.Mp4;
        ConfigManager.ConfigFilePath = oldConfig;
        Environment.CurrentDirectory = oldDirectory;
        Directory.Delete(root, true);
        if (Directory.Exists(osu.Constants.General.rendererDirectory))
            Directory.Delete(osu.Constants.General.rendererDirectory, true);
    }

    [Fact]
    public void ARecordingWritesTheScreenAtItsFrameRateUntilTheWindowCloses()
    {
        GameBase game = new GameBase(null);
        ScreenRecordWindowImGui window = null;
        bool recorded = false;
        Action watch = null;
        watch = () =>
        {
            if (window == null && GameBase.Mode == OsuModes.Menu)
            {
                window = new ScreenRecordWindowImGui();
                window.Register();
                ConfigManager.sEditorRecorderFormat.Value = ScreenRecordController.EditorRecorderFormat.Avif;
                ScreenRecordController.Start("clip", 20);
                GameBase.Scheduler.AddDelayed(() =>
                {
                    recorded = ScreenRecordController.IsRecording;
                    window.Dispose();
                    GameBase.ChangeMode(OsuModes.Exit);
                }, 1000);
                return;
            }
            GameBase.Scheduler.AddDelayed(watch, 100);
        };
        GameBase.Scheduler.Add(watch);
        using (new Timer(_ => GameBase.Scheduler.Add(() => GameBase.ChangeMode(OsuModes.Exit)), null, 120000, Timeout.Infinite))
            game.Run();

        Assert.True(recorded);
        Assert.False(ScreenRecordController.IsRecording);
        FileInfo video = new DirectoryInfo(temp).GetFiles("OpenGL-*.video").Single();
        Assert.Empty(new DirectoryInfo(temp).GetFiles("*.wav"));
        int frameBytes = GameBase.WindowWidth * GameBase.WindowHeight * 4;
        Assert.Equal(0, video.Length % frameBytes);
        Assert.InRange(video.Length / frameBytes, 18, 40);
    }
}
