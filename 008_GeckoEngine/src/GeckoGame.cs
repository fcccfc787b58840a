/*
 * Starts the engine and runs its frame loop. The constructor builds things in a set order: the
 * platform host first, then the logger, error submission, native log hooks, an optional XR
 * manager, the graphics device manager, the root drawable, the debug GUI and the dependency
 * container. LoadContent then adds the renderer, a texture loader and the white pixel. Run
 * replaces the base loop: each pass polls XR, advances time, polls events, updates, and draws to
 * the window, then draws again for XR when it is active. In multithreaded mode a second thread
 * runs AdvanceElapsedTime and Update until RunApplication turns false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GeckoEngine.Configuration;
using GeckoEngine.Dependencies;
using GeckoEngine.Dependencies.Containers;
using GeckoEngine.Drawables;
using GeckoEngine.Gui;
using GeckoEngine.Helpers;
using GeckoEngine.Helpers.Exceptions;
using GeckoEngine.Host;
using GeckoEngine.OpenXR;
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Logger = NotEnoughLogs.Logger;
using LoggerConfiguration = NotEnoughLogs.LoggerConfiguration;
using GraphicsProfile = Microsoft.Xna.Framework.Graphics.GraphicsProfile;
using Color = System.Drawing.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using GeckoEngine.Graphics.Rendering;
using GeckoEngine.Graphics.Textures;
using GeckoEngine.Input;
using InteropServices = System.Runtime.InteropServices;

namespace GeckoEngine;

/// <summary>
/// The base of a GeckoEngine game.
/// </summary>
public class GeckoGame : Game, IStoresDependencyContainer
{
    /// <summary>
    /// Static so the static SDLLogOutput callback, which gets no managed state, can reach the live
    /// game. The constructor sets it and Dispose clears it, so SDL messages that arrive after
    /// disposal are dropped.
    /// </summary>
    private static GeckoGame? Instance;

    /// <summary>
    /// Get the current game time.
    /// </summary>
    public GameTime GameTime { get; private set; } = new();
    /// <summary>
    /// A scheduler for the update thread.
    /// </summary>
    public readonly Scheduler Scheduler = new();
    /// <summary>
    /// A scheduler for the drawing thread.
    /// </summary>
    public readonly Scheduler GraphicsScheduler = new();
    /// <summary>
    /// Set from the first FNA3D or SDL log line that names the driver. It stays null until such a
    /// line arrives, and later lines never overwrite it.
    /// </summary>
    public string? GraphicsBackendInUse;

    /// <summary>
    /// Application metadata that gets sent to native libraries.
    /// </summary>
    public virtual AppMetadata Metadata { get; } = new()
    {
        AppName = "GeckoEngine Application",
        AppIdentifier = "xyz.ralrarex.geckoengine",
        AppVersion = 1,
        EngineName = "GeckoEngine",
        EngineVersion = 1,
    };

    /// <summary>
    /// Null until LoadContent assigns it; Draw passes it to Root.
    /// </summary>
    private IRenderer _renderer;

    public readonly IGameHost Host;

    /// <summary>
    /// Allows the insertion of classes from the client, recommended for hiding classes from Intellisense.
    /// </summary>
    public Dependencies.Containers.IDependencyContainer Dependencies { get; }

    /// <summary>
    /// Always null: the game heads its own container chain.
    /// </summary>
    public IStoresDependencyContainer? ParentDependencyContainer => null;

    public readonly Logger Logger;
    /// <summary>
    /// Non-null only during startup. The first Update disposes it and sets it to null, so any
    /// Startup?.Step call after that does nothing.
    /// </summary>
    protected StartupManager? Startup;

    protected GraphicsDeviceManager Graphics { get; private set; }

    /// <summary>
    /// Get a 1x1, entirely white XnaTexture. <br/>
    /// This texture can be used to create larger areas of colour through scaling. <br/>
    /// Additionally, it can be used to modulate the colour of vertices.
    /// </summary>
    public XnaTexture WhitePixel { get; private set; }
    public IErrorSubmissionHandler ErrorSubmission { get; private set; }

    /// <summary>
    /// Used for debug interfaces, not to be confused with the root drawable.
    /// </summary>
    public ImGuiManager Gui { get; private set; }
    public RootDrawable Root { get; private set; }

    /// <summary>
    /// Read once from the config; it decides whether Run starts the update thread and skips
    /// per-frame updates on the main thread.
    /// </summary>
    private readonly bool _multiThreaded;
    private Thread? _updateThread;
    /// <summary>
    /// The thread that creates the game, which runs the loop and draws.
    /// </summary>
    private readonly int _mainThreadId = Environment.CurrentManagedThreadId;

    private XRManagerStatus _xrStatus;
    private XRManager? _xrManager;
    public XRManagerStatus XRStatus
    {
        get => _xrStatus;
        private set
        {
            Logger?.LogDebug(GeckoCategory.OpenXR, $"XR Status updated to {value}");
            _xrStatus = value;
        }
    }

    public GeckoGame(GeckoEngineConfig config)
    {
        // The mobile host type must be chosen before GameHost.CreateHost runs, because that host
        // supplies the log sinks the logger uses below.
        if(config.ForceMobile)
            GameHost.SetHostType<TestMobileGameHost>();
        // Assigned before SetupNativeLogging installs SDLLogOutput, so SDL messages reach this
        // game's logger from the start.
        Instance = this;

        // a LOT of dependencies are dependent on our host, and they should *always* initialize before.
        Host = GameHost.CreateHost();

        _multiThreaded = config.UseMultithreading;

        // With MaxLevel at Trace, every level is passed on, including trace messages.
        Logger = new Logger(Host.CreateLogSinks(), new LoggerConfiguration
        {
            MaxLevel = NotEnoughLogs.LogLevel.Trace,
            #pragma warning disable CS0618 // Type or member is obsolete
            Behaviour = new NotEnoughLogs.Behaviour.QueueLoggingBehaviour()
            #pragma warning restore CS0618 // Type or member is obsolete
        });

        // Created right after the logger because the default handler writes to it, and
        // StartupManager below needs both.
        ErrorSubmission = CreateErrorSubmissionHandler();

        if(OperatingSystem.IsWindows() && config.ShowLog)
            WindowsConsoleHelper.AllocateConsole();

        Logger.LogInfo(GeckoCategory.Startup, "Starting GeckoEngine...");

        // Hooked before the graphics device manager is created, so FNA3D and SDL driver messages,
        // including the driver name, are captured.
        SetupNativeLogging();

        Logger.LogDebug(GeckoCategory.Startup, "Vector<T> Supports Hardware SIMD: {0}", Vector.IsHardwareAccelerated);
        if(_multiThreaded)
            Logger.LogWarning(GeckoCategory.Startup, "STARTING IN EXPERIMENTAL MULTITHREADED MODE!");

        Startup = new StartupManager(Logger, ErrorSubmission);

        // The XR manager exists before graphics start. If the Vulkan device then fails,
        // FNA3DErrorFirstChanceHandle disposes the manager and drops it.
        if (config.UseOpenXR)
        {
            Startup.Step("Initializing OpenXR");

            XRStatus = XRManagerStatus.Idle;
            _xrManager = new XRManager(this);
        }

        Startup.Step("Initializing graphics");

        // HighDPI fix on windows
        SDL3.SDL.SDL_SetHint("SDL_WINDOWS_DPI_AWARENESS", "permonitorv2");

        // Reuses a graphics device manager already registered as a service; otherwise it creates a
        // new one for this game.
        Graphics = ((GraphicsDeviceManager)Services.GetService(typeof(IGraphicsDeviceManager)))
                   ?? new GraphicsDeviceManager(this);

        Graphics.GraphicsProfile = GraphicsProfile.HiDef;

        Startup.Step("Initializing root drawable");
        Root = new RootDrawable(this);

        Gui = new ImGuiManager(this);

        Startup.Step("Initializing dependencies");
        // Holds the game itself and a Fuchsia ColourProvider; DrawableTestScene reads that colour
        // through MustGet.
        Dependencies = new DependencyContainer(this);
        Dependencies.Add(this);
        Dependencies.Add(new ColourProvider(Color.Fuchsia));

        Startup.Step("Registering for events");
        Window.ClientSizeChanged += OnResize;
    }

    private unsafe void SetupNativeLogging()
    {
        // register FNA and SDL3 logging
        FNALoggerEXT.LogInfo = s =>
        {
            // Only the first "FNA3D Driver: " line counts, and the text after the prefix is
            // stored; for example, "FNA3D Driver: X" stores "X".
            if (GraphicsBackendInUse is null && s.StartsWith("FNA3D Driver: "))
                GraphicsBackendInUse = s["FNA3D Driver: ".Length..];

            Logger.LogInfo(GeckoCategory.FNA3D, s);
        };

        FNALoggerEXT.LogWarn = s =>
        {
            Logger.LogWarning(GeckoCategory.FNA3D, s);
        };

        // The userdata argument is 0 and unused; the callback finds the game through the static
        // Instance instead.
        SDL3.SDL.SDL_SetLogOutputFunction(SDLLogOutput, 0);

        FNALoggerEXT.ErrorFirstChanceHandle = FNA3DErrorFirstChanceHandle;
    }

    private static unsafe void SDLLogOutput(nint userdata, int category, SDL3.SDL.SDL_LogPriority priority, byte* message)
    {
        // Runs as SDL's log callback and decodes the message pointer as UTF-8. It returns early
        // when no game is live or the text is empty.
        if (Instance is null)
            return;

        string? text = InteropServices.Marshal.PtrToStringUTF8((nint)message);
        if (string.IsNullOrEmpty(text))
            return;

        // Uses the same prefix rule as the FNA hook: whichever driver line arrives first sets the
        // backend name.
        if (Instance.GraphicsBackendInUse is null && text.StartsWith("SDL_GPU Driver: "))
            Instance.GraphicsBackendInUse = text["SDL_GPU Driver: ".Length..];

        Instance.Logger.LogDebug(GeckoCategory.SDL, text);
    }

    /// <summary>
    /// Logs every FNA3D error. Only the exact Vulkan-unsupported message while XR is active gets
    /// handled: XR is marked Failed, the manager is disposed and nulled, and true is returned.
    /// Every other error returns false.
    /// </summary>
    private bool FNA3DErrorFirstChanceHandle(string msg)
    {
        Logger.LogError(GeckoCategory.FNA3D, msg);

        if (_xrManager is not null && msg == "Failed to create SDLGPU device: SDL_HINT_GPU_DRIVER vulkan unsupported!")
        {
            Logger.LogWarning(GeckoCategory.FNA3D, "Failed to initialize vulkan with OpenXR, will try again without...");
            XRStatus = XRManagerStatus.Failed;
            _xrManager.Dispose();
            _xrManager = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called from the base constructor before derived constructors run, so an override cannot rely
    /// on fields of the derived class.
    /// </summary>
    protected virtual IErrorSubmissionHandler CreateErrorSubmissionHandler()
    {
        return new LoggingErrorSubmissionHandler(Logger);
    }

    protected override void Initialize()
    {
        base.Initialize();

        // The GUI is updated and drawn by this game itself rather than as a component, so it is
        // initialized here, once the graphics device exists.
        Gui.Initialize();
        Host.OnGameInitialized(this);

        if (_xrManager is not null)
            XRStatus = _xrManager.Initialize() ? XRManagerStatus.Active : XRManagerStatus.Failed;
    }

    protected override void LoadContent()
    {
        base.LoadContent();

        Startup?.Step("Initializing renderer");

        _renderer = new XnaRenderer(this, Graphics);

        // Removing before adding keeps a single TextureLoader, bound to the current renderer, when
        // content is loaded again.
        if(Dependencies.Contains<TextureLoader>())
            Dependencies.Remove<TextureLoader>();

        Dependencies.Add(new TextureLoader(_renderer));

        CreateWhitePixel();
    }

    protected override void UnloadContent()
    {
        // Only the XNA texture is disposed; the WhitePixel object is kept so CreateWhitePixel can
        // later give it a new texture.
        if(WhitePixel is not null && WhitePixel.TextureXna is not null)
            WhitePixel.TextureXna!.Dispose();

        base.UnloadContent();
    }

    protected virtual void CreateWhitePixel()
    {
        Startup?.Step("Creating whitePixel texture");

        // Four channel bytes of 255 make one fully opaque white pixel for the 1x1 texture.
        Span<byte> bytes = [255, 255, 255, 255];
        XnaTexture newTexture = XnaTexture.FromRawBytes(GraphicsDevice, bytes, 1, 1);
        // Stops the wrapper's finalizer from running; UnloadContent disposes the XNA texture
        // explicitly.
        GC.SuppressFinalize(newTexture);

        // On a reload, the existing WhitePixel object takes the new texture, so anything holding a
        // reference to it keeps working.
        if(WhitePixel is not null)
            WhitePixel.TextureXna = newTexture.TextureXna;
        else
            WhitePixel = newTexture;
    }

    /// <summary>
    /// Sets up the game, then runs its own loop until RunApplication is false; EndRun and AfterLoop
    /// close it afterwards.
    /// </summary>
    public override void Run()
    {
        AssertNotDisposed();
        EnsureInitializedGEXT();

        BeginRun();

        BeforeLoop();
        AdvanceElapsedTime();

        if (_multiThreaded)
        {
            // One Update runs on the main thread before the update thread starts, so the first
            // tick happens before any draw.
            Update(gameTime);

            Startup?.Step("Initializing Update thread");
            _updateThread = new Thread(RunUpdate)
            {
                Name = "GeckoEngine Update Thread"
            };

            _updateThread.Start();
        }

        // Each pass begins an XR frame. In single-threaded mode, time advance and Update also
        // happen here, between event polling and drawing.
        while (RunApplication)
        {
            _xrManager?.PollEvents();

            _xrManager?.BeginFrame();

            if (!_multiThreaded)
                AdvanceElapsedTime();

            PollEventsGEXT();

            if (!_multiThreaded)
                Update(gameTime);

            // Drawing is skipped when a suppressed draw is pending or BeginDraw fails. The XR pass
            // below runs only after a successful window draw.
            if(!ConsumeSuppressedDrawGEXT() && BeginDraw())
            {
                Draw(gameTime);
                EndDraw();

                // With XR active, Root and Gui are drawn a second full time between the XR
                // manager's BeginDraw and EndDraw.
                if (_xrManager is not null)
                {
                    _xrManager?.BeginDraw();
                    if(BeginDraw())
                    {
                        Draw(gameTime);
                        EndDraw();
                    }
                    _xrManager?.EndDraw();
                }
            }

            // Called every pass, even when drawing was skipped, to pair with BeginFrame above.
            _xrManager?.EndFrame();
        }

        // Wait for the update thread to finish its current Update before shutting down.
        _updateThread?.Join();

        EndRun();
        AfterLoop();
    }

    /// <summary>
    /// Body of the update thread. An exception ends the loop, is logged and submitted, and sets
    /// RunApplication to false so the main loop exits too.
    /// </summary>
    private void RunUpdate()
    {
        try
        {
            while (RunApplication)
            {
                AdvanceElapsedTime();
                Update(gameTime);
            }
        }
        catch (Exception e)
        {
            Logger.LogCritical(GeckoCategory.Update, $"Critical exception in update thread: {e}");
            ErrorSubmission.Submit(e, "unhandled in update thread");

            RunApplication = false;
        }
    }

    protected override void Update(GameTime gameTime)
    {
        // The first tick closes the startup steps and disposes the StartupManager.
        if (Startup is not null)
        {
            Startup.Step("Reached first tick");
            Startup.Dispose();
            Startup = null;
        }
        // Stored so EndDraw, which has no GameTime parameter, can pass it to Gui.
        GameTime = gameTime;

        // Scheduled work runs before the drawable tree updates, and the GUI updates last.
        Scheduler.Update();
        Root.Update();
        Gui.Update(gameTime);

        base.Update(gameTime);
    }

    protected override bool BeginDraw()
    {
        bool result = base.BeginDraw();

        // Clears to black only when the base allows drawing. NonPremultiplied blending is set
        // either way, so colours use straight alpha.
        if (result)
            GraphicsDevice.Clear(Microsoft.Xna.Framework.Graphics.Color.Black);

        GraphicsDevice.BlendState = BlendState.NonPremultiplied;

        return result;
    }

    protected override void Draw(GameTime gameTime)
    {
        GraphicsScheduler.Update();
        Root.Draw(_renderer);

        base.Draw(gameTime);
    }

    protected override void EndDraw()
    {
        // The GUI draws in EndDraw, after Root has drawn, so the debug interface sits on top of
        // the scene.
        Gui.Draw(GameTime);

        base.EndDraw();
    }

    /// <summary>
    /// Throws unless called on the thread that runs Update: the update thread in multithreaded
    /// mode once it has started, else the main thread.
    /// </summary>
    public void AssertUpdateThread()
    {
        if (Environment.CurrentManagedThreadId != (_updateThread?.ManagedThreadId ?? _mainThreadId))
            throw new InvalidOperationException("This must be called on the update thread.");
    }

    /// <summary>
    /// Throws unless called on the main thread, which draws.
    /// </summary>
    public void AssertDrawThread()
    {
        if (Environment.CurrentManagedThreadId != _mainThreadId)
            throw new InvalidOperationException("This must be called on the draw thread.");
    }

    private void OnResize(object? sender, EventArgs eventArgs)
    {
        // Resizes the back buffer to the window's new client area each time the window size
        // changes.
        Rectangle newSize = Window.ClientBounds;
        Logger.LogDebug(GeckoCategory.Window, $"Window size changed to {newSize}");
        Graphics.PreferredBackBufferWidth = newSize.Width;
        Graphics.PreferredBackBufferHeight = newSize.Height;
        Graphics.ApplyChanges();
    }

    /// <summary>
    /// Called when the user presses the back button on a computer
    /// or Xbox controller or back button on Android. <br/>
    /// Should be called when 'Back' is intended, otherwise use OnExiting.
    /// </summary>
    public virtual void OnBack()
    {
        Logger.LogDebug(GeckoCategory.Window, "Back button pressed");
    }

    protected override void OnExiting(object? sender, EventArgs args)
    {
        // The XR manager is disposed before the base exit logic and the game's own Dispose run.
        _xrManager?.Dispose();

        base.OnExiting(sender, args);
        Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The rest runs only on explicit disposal. Clearing Instance last makes the SDL log
        // callback ignore any messages afterwards.
        if (!disposing)
            return;

        Gui.Dispose();
        Logger.Dispose();

        Instance = null;
    }
}
