/*
 * The game itself: it opens the main window through the WinForms host, keeps the game clock and
 * the window metrics (the 640x480 standard field scaled to the window), switches between screens
 * with a fade, and starts the plug-ins and the two IPC servers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GeckoEngine;
using GeckoEngine.Configuration;
using GeckoEngine.Helpers;
using GeckoEngine.Helpers.Exceptions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using osu.Audio;
using osu.Configuration;
using osu.Framework;
using osu.GameModes;
using osu.Graphics;
using osu.Graphics.Notifications;
using osu.Graphics.OpenGl;
using osu.Graphics.Sprites;
using osu.Input;
using osu.IPC;
using osu.Online;
using osu.Online.Drawable;
using osu.Overlays.Drawable;
using osu.PluginSupport;
using RetroGecko.PluginSdk;

namespace osu
{
    public partial class GameBase : GeckoGame
    {
        public static GameBase Instance;

        public static bool OGL = true;
        public static bool D3D;
        public static bool DX11;

        /// <summary>
        /// The game clock in milliseconds, advanced once per frame.
        /// </summary>
        public static int Time;

        /// <summary>
        /// Milliseconds between the last two frames.
        /// </summary>
        public static double ElapsedMilliseconds;

        public static double SixtyFramesPerSecondLength = 1000 / 60d;

        /// <summary>
        /// True on frames where at least one sixtieth of a second has passed since the last such frame.
        /// </summary>
        public static bool SixtyFramesPerSecondFrame;

        public static readonly Random random = new Random();

        public static OsuModes Mode = OsuModes.Unknown;
        public static OsuModes LastMode = OsuModes.Unknown;
        public static DrawableGameComponent RunningGameMode;
        public static FadeStates FadeState = FadeStates.Idle;
        public static event EventHandler FadeInComplete;

        public static int WindowWidth = 800;
        public static int WindowHeight = 600;

        public static ContentManager content;
        public static GraphicsDeviceManager graphics;

        public static SpriteManager spriteManager;
        public static SpriteManager spriteManagerOverlay;
        public static SpriteManager spriteManagerOverlayHighest;
        private static GameModes.Play.Components.VolumeMetre volumeMetre;

        public static User User = new User();
        public static bool HasLogin;
        public static bool MenuActive;
        public static bool UpdateAvailable;
        public static readonly List<string> NewFiles = new List<string>();

        public PluginLoader PluginLoader { get; private set; }

        private static OsuModes pendingMode = OsuModes.Unknown;
        internal static double fadeLevel;
        private static pSprite fadeSprite;
        private double sixtyFramesAccumulated;

        private readonly string startFile;
        private readonly Stopwatch clock = new Stopwatch();
        private WindowsGameHost host;

        public GameBase(string file)
            : base(new GeckoEngineConfig())
        {
            Instance = this;
            startFile = file;
        }

        /// <summary>
        /// The engine's errors are sent to the web host as the client's error reports.
        /// </summary>
        protected override IErrorSubmissionHandler CreateErrorSubmissionHandler() => new Helpers.OsuErrorSubmissionHandler();

        /// <summary>
        /// The scheduler that runs work on the update thread.
        /// </summary>
        public static new Scheduler Scheduler => ((GeckoGame)Instance).Scheduler;

        public static OsuGlControl GlControl => Instance?.host?.GlControl;

        public static System.Windows.Forms.Form Form => Instance?.host?.GlControl;

        /// <summary>
        /// The game's main window, the host's (the framework's own is a plain one with no handle).
        /// </summary>
        public new WindowsGameWindow Window => host?.Window;

        /// <summary>
        /// The mode as a GameStates value; a mode without one (the online, minigame and other screens) counts as Menu.
        /// </summary>
        public static GameStates GameState => Enum.TryParse(Mode.ToString(), out GameStates state) ? state : GameStates.Menu;

        /// <summary>
        /// The window size divided by the 480-pixel height of the standard field.
        /// </summary>
        public static float WindowRatio => WindowHeight / (float)WindowDefaultHeight;

        public static int WindowWidthScaled => (int)(WindowWidth / WindowRatio);

        public static int WindowHeightScaled => WindowDefaultHeight;

        /// <summary>
        /// How far a 640-wide standard field sits from the left of a wider window, in window pixels.
        /// </summary>
        public static int WindowOffsetX => (int)((WindowWidth - WindowDefaultWidth * WindowRatio) / 2);

        public static float WindowOffsetXScaled => (WindowWidthScaled - WindowDefaultWidth) / 2f;

        public override void Run()
        {
            host = new WindowsGameHost(this, GraphicsContextFlags.Default);
            host.Idle += delegate { tick(); };
            host.Exiting += delegate { onExit(); };

            host.Window.Form.Show();
            GlControl.MakeCurrent();

            EnsureInitializedGEXT();
            clock.Start();

            // Screens added after initialization are initialized as they are added.
            ChangeModeInstant(OsuModes.Menu);

            if (startFile != null)
                Scheduler.Add(() => ChangeModeFromFile(startFile));

            PluginLoader.FireEvent(GameEvent.AfterGameLoad);

            host.Run();
        }

        protected override void Initialize()
        {
            base.Initialize();

            ConfigManager.LoadConfig();
            Localisation.LocalisationManager.SetLanguage(ConfigManager.sLanguage);
            GameModes.Play.Rulesets.GaldaRexClicker.GaldaRexDatabase.Initialize();

            graphics = Graphics;
            if (ConfigManager.sFullscreen)
                ToggleFullscreen();
            content = new ResourceContentManager(Services, Resource1.ResourceManager);

            spriteManager = new SpriteManager();
            spriteManagerOverlay = new SpriteManager();
            spriteManagerOverlayHighest = new SpriteManager();

            fadeSprite = new pSprite(WhitePixel, FieldTypes.Window, OriginTypes.TopLeft, ClockTypes.Game,
                Vector2.Zero, 1, true, Color.Black);
            fadeSprite.VectorScale = new Vector2(10000, 10000);
            fadeSprite.CurrentAlpha = 0;
            spriteManagerOverlayHighest.Add(fadeSprite);

            Status = new StatusOverlay();
            OnlineStatus = new Online.OnlineStatusOverlay();
            OnlineStatus.InitializeGraphics();
            createOnScreenLog();
            if (ConfigManager.sFpsCounter)
                spriteManagerOverlay.Add(fpsDisplay);
            // the volume keys (bindings VolumeIncrease and VolumeDecrease) and the wheel, on any screen that leaves them
            volumeMetre?.Dispose();
            volumeMetre = new GameModes.Play.Components.VolumeMetre(spriteManagerOverlay);

            InputManager.Initialize(host.Window.Form);
            AudioEngine.Initialize();
            GameplayElements.Beatmaps.BeatmapManager.ProcessBeatmaps();

            IPCServer.AcceptConnections();
            startTcpIpc();
            MTIPCServer.Start();
            BanchoClient.Initialize();
            Online.Social.ChatEngine.Initialize();
            initializeGeckoNet();
            initializeDiscord();

            PluginLoader = new PluginLoader(new OsuGameInterface(this));
            PluginLoader.InitializePlugins();
        }

        /// <summary>
        /// The old TCP IPC (Managers.IPC): a connection to sIpcPort on this machine refreshes song select. It listens
        /// once a process; when the port is taken it does not start.
        /// </summary>
        private static void startTcpIpc()
        {
            if (Managers.IPC.tcp != null)
                return;

            try
            {
                TcpListener tcp = new TcpListener(IPAddress.Loopback, ConfigManager.sIpcPort);
                tcp.Start();
                Managers.IPC.tcp = tcp;
                tcp.BeginAcceptSocket(Managers.IPC.ChangeMode, null);
            }
            catch (SocketException)
            {
            }
        }

        private void tick()
        {
            double now = nextTickTime();
            ElapsedMilliseconds = now - Time;
            Time = (int)now;

            sixtyFramesAccumulated += ElapsedMilliseconds;
            SixtyFramesPerSecondFrame = sixtyFramesAccumulated >= SixtyFramesPerSecondLength;
            if (SixtyFramesPerSecondFrame)
                sixtyFramesAccumulated %= SixtyFramesPerSecondLength;

            GameTime time = new GameTime(TimeSpan.FromMilliseconds(now), TimeSpan.FromMilliseconds(ElapsedMilliseconds));

            FastFrame = RenderingMode && ReplayRendering.ReplayRenderController.IncrementFrame();
            Update(time);
            TotalFramesRendered++;

            if (host.Window.Form.IsDisposed)
                return;

            GlControl.MakeCurrent();
            if (!FastFrame)
                Draw(time);
            ReplayRendering.ReplayRenderController.RenderFrameReady();
            ReplayRendering.ScreenRecordController.FrameReady();
            if (!FastFrame)
                GlControl.SwapBuffers();
            ReplayRendering.ReplayRenderController.TryStart();
        }

        protected override void Update(GameTime gameTime)
        {
            System.Drawing.Size size = host.Window.Form.ClientSize;
            if (size.Width > 0 && size.Height > 0)
            {
                WindowWidth = size.Width;
                WindowHeight = size.Height - MenuHeight;
            }

            // The song's time moves on first, so a click is judged at the time its replay frame is kept under.
            AudioEngine.Update();
            InputManager.UpdateFrame();
            MTIPCServer.HandleQueuedMessages();

            base.Update(gameTime);
            knockoutManager?.Update();

            updateFade();
            NotificationManager.Update();

            spriteManager.Update();
            spriteManagerOverlay.Update();
            spriteManagerOverlayHighest.Update();
            updateFpsDisplay();
            Status.Update(gameTime);
            OnlineStatus.Update();
            OnScreenLog.Update();
            Online.Social.ChatEngine.Update();
            updateGeckoNet();

            PluginLoader?.Update();
        }

        protected override void Draw(GameTime gameTime)
        {
            osu.Graphics.OpenGl.GlControl.ResetViewport(false);
            osu.Graphics.OpenGl.GlControl.ResetState();
            GL.ClearColor(0, 0, 0, 1);
            GL.Clear(ClearBufferMask.ColorBufferBit);

            Zallevan.Engine.Engine.GraphicsScheduler.Update();
            base.Draw(gameTime);

            spriteManager.Draw();
            knockoutManager?.Draw();
            Online.GeckoNet.MultiCursorsManager.Draw();
            spriteManagerOverlay.Draw();
            ActiveDialog?.Draw();
            Status.Draw();
            OnlineStatus.Draw();
            spriteManagerOverlayHighest.Draw();
            OnScreenLog.Draw();
        }

        private void updateFade()
        {
            switch (FadeState)
            {
                case FadeStates.Out:
                    fadeLevel = Math.Min(100, fadeLevel + ElapsedMilliseconds / 2);
                    if (fadeLevel >= 100)
                    {
                        // a screen that shows a modal box while it is built lets the loop tick meanwhile: switch once
                        FadeState = FadeStates.WaitingLoad;
                        switchMode(pendingMode);
                    }
                    break;
                case FadeStates.In:
                    fadeLevel = Math.Max(0, fadeLevel - ElapsedMilliseconds / 3);
                    if (fadeLevel <= 0)
                    {
                        FadeState = FadeStates.Idle;
                        FadeInComplete?.Invoke(null, EventArgs.Empty);
                    }
                    break;
            }

            fadeSprite.CurrentAlpha = (float)(fadeLevel / 100);
        }

        /// <summary>
        /// Fades out the current screen and then starts the screen of the given mode. Safe to call
        /// from any thread: the switch happens on the update thread.
        /// </summary>
        public static void ChangeMode(OsuModes mode, bool force = false)
        {
            Scheduler.Add(() =>
            {
                if (mode == OsuModes.Quit || mode == OsuModes.Exit)
                {
                    Instance.host.Exit();
                    return;
                }

                if ((mode == Mode && !force) || FadeState == FadeStates.Out)
                    return;

                pendingMode = mode;
                FadeState = FadeStates.Out;
            });
        }

        public static void ChangeModeInstant(OsuModes mode, bool force = false)
        {
            if (mode == OsuModes.Quit || mode == OsuModes.Exit)
            {
                Instance.host.Exit();
                return;
            }

            if (mode == Mode && !force)
                return;

            Instance.switchMode(mode);
            fadeLevel = 0;
        }

        public void ChangeMode(GameStates state, bool force = false)
        {
            ChangeMode((OsuModes)Enum.Parse(typeof(OsuModes), state.ToString()), force);
        }

        /// <summary>
        /// Called by a screen once it has loaded, so the fade-in can begin.
        /// </summary>
        public static void LoadComplete()
        {
            if (FadeState == FadeStates.WaitingLoad)
                FadeState = FadeStates.In;
        }

        private void switchMode(OsuModes mode)
        {
            // Screens read the mode they are entered in while they are built.
            OsuModes previous = Mode;
            Mode = mode;
            DrawableGameComponent next = createMode(mode);
            if (next == null)
            {
                Mode = previous;
                NotificationManager.ShowMessage($"{mode} is not available.", Color.OrangeRed, 3000);
                FadeState = FadeStates.In;
                return;
            }

            if (RunningGameMode != null)
            {
                Components.Remove(RunningGameMode);
                RunningGameMode.Dispose();
            }

            LastMode = previous;
            AudioEngine.Update(); // the music stops for the new screen before it loads, unless it is to continue
            RunningGameMode = next;
            FadeState = FadeStates.WaitingLoad;

            Components.Add(next);
            // Windows that belong to one screen (the editor's extensions) close when it is left, before the GUI lays them out again.
            Scheduler.Add(() => Gui.RemoveAll(w =>
            {
                if (!(w is osu.Gui.Components.IRestrictToMode r) || r.RestrictToMode == Mode)
                    return false;
                w.Close(); // its extension opens a new one when asked again
                return true;
            }), true);

            // The server (and Discord) learns what the player now does: playing, editing or in the menus.
            if (BanchoClient.Connected)
                BanchoClient.UpdateStatus();
            PluginLoader.FireEvent(GameEvent.GameSceneChange);
        }

        private DrawableGameComponent createMode(OsuModes mode)
        {
            switch (mode)
            {
                case OsuModes.Menu:
                    return new Menu(this);
                case OsuModes.Edit:
                    return new GameModes.Edit.Editor(this);
                case OsuModes.Play:
                    return new GameModes.Play.Player(this);
                case OsuModes.Rank:
                    return new GameModes.Ranking.Ranking(this);
                case OsuModes.RankingVs:
                    return new GameModes.Play.RankingVs(this);
                case OsuModes.Options:
                    return new GameModes.Menus.Options(this);
                case OsuModes.OptionsSkin:
                    return new GameModes.Options.OptionsSkin(this);
                case OsuModes.OptionsOffsetWizard:
                    return new GameModes.Options.OptionsOffsetWizard(this);
                case OsuModes.SelectPlay:
                case OsuModes.SelectEdit:
                    return new GameModes.SongSelection(this);
                case OsuModes.Special:
                    return new GameModes.Menus.Special(this);
                case OsuModes.BejeweledModeSelector:
                    return new GameModes.Play.Rulesets.Bejeweled.BejeweledModeSelector(this);
                case OsuModes.BejeweledGameComponent:
                    return new GameModes.Play.Rulesets.Bejeweled.BejeweledGameComponent(this, PendingBejeweledMode);
                case OsuModes.BejeweledLeaderboard:
                    return new GameModes.Play.Rulesets.Bejeweled.BejeweledLeaderboard(this);
                case OsuModes.GaldaRexClicker:
                    return new GameModes.Play.Rulesets.GaldaRexClicker.GaldaRexClicker(this);
                case OsuModes.GaldaRexClickerLeaderboard:
                    return new GameModes.Play.Rulesets.GaldaRexClicker.GaldaRexClickerLeaderboard(this);
                case OsuModes.Blackjack:
                    return new GameModes.Play.Rulesets.Blackjack.Blackjack2026(this);
                case OsuModes.Lobby:
                    return new GameModes.Online.Lobby(this);
                case OsuModes.MatchSetup:
                    return new GameModes.Online.MatchSetup(this);
                case OsuModes.FilteredColonThree:
                    return new GameModes.Online.FilteredColonThree(this);
                case OsuModes.SelectDrawings:
                    return new GameModes.Other.Drawings.Drawings(this);
            }

            return null;
        }

        /// <summary>
        /// Takes a file handed to the game (at start or from a second instance) and answers the mode
        /// to show it in, or Unknown when the game has no use for it.
        /// </summary>
        public static OsuModes ReceiveFile(string filename)
        {
            if (!File.Exists(filename))
                return OsuModes.Unknown;

            switch (Path.GetExtension(filename).ToLowerInvariant())
            {
                case ".osz":
                case ".osz2":
                case ".osu":
                    string songs = Path.Combine(OsuMain.UserPath, "Songs");
                    Directory.CreateDirectory(songs);
                    File.Copy(filename, Path.Combine(songs, Path.GetFileName(filename)), true);
                    NotificationManager.ShowMessage($"Received {Path.GetFileName(filename)}", Color.YellowGreen, 3000);
                    return OsuModes.SelectPlay;
            }

            return OsuModes.Unknown;
        }

        /// <summary>
        /// Puts the login screen in place of the running screen at once; it goes back to the menu when closed.
        /// </summary>
        public static void ShowLogin()
        {
            Scheduler.Add(() =>
            {
                if (RunningGameMode != null)
                {
                    Instance.Components.Remove(RunningGameMode);
                    RunningGameMode.Dispose();
                }

                LastMode = Mode;
                Mode = OsuModes.Unknown;
                RunningGameMode = new GameModes.Online.OnlineLogin(Instance);
                Instance.Components.Add(RunningGameMode);
            });
        }

        private void ChangeModeFromFile(string filename)
        {
            OsuModes mode = ReceiveFile(filename);
            if (mode != OsuModes.Unknown)
                ChangeMode(mode, true);
        }

        private void onExit()
        {
            PluginLoader?.WriteConfiguration(ConfigManager.Configuration);
            ConfigManager.SaveConfig();
            GameModes.Play.Rulesets.GaldaRexClicker.GaldaRexDatabase.DatabaseSerialize();
            PluginLoader?.Dispose();
            IPCServer.StopAcceptingConnections();
            Discord?.Dispose();
            StopGeckoNet();
        }
    }
}
