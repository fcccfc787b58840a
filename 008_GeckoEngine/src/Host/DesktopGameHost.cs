/*
 * Desktop host for the engine. It supplies console logging, a hardware info gatherer, the GDI text
 * renderer type and a 1024x768 default size, and it opens web pages, folders and files by
 * launching processes through the shell. OnGameInitialized stores the game, which IsMinimized and
 * Present read. Before that call, IsMinimized is false and launches still run, but no minimizing
 * or failure logging happens.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using GeckoEngine.Graphics.Text.Native;
using GeckoEngine.Host.Hardware;
using NotEnoughLogs;
using NotEnoughLogs.Sinks;
using SDL3;

namespace GeckoEngine.Host;

[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
public class DesktopGameHost : IGameHost
{
    private GeckoGame? _game;

    public IEnumerable<ILoggerSink> CreateLogSinks() => [new ConsoleSink()];

    public IHardwareGatherer CreateHardwareInfo() => new HardwareInfoGatherer();

    public void OnGameInitialized(GeckoGame game)
    {
        _game = game;
    }
    
    public Type FontRendererType => typeof(GdiTextRenderer);
    
    public string OperatingSystemName => Environment.OSVersion.ToString();
    
    public virtual bool IsMobile => false;
    
    public int DefaultWidth => 1024;
    
    public int DefaultHeight => 768;
    
    /// <summary>
    /// The window counts as minimized when SDL reports it either minimized or occluded.
    /// </summary>
    public bool IsMinimized => _game != null && (SDL.SDL_GetWindowFlags(_game.Window.Handle) & (SDL.SDL_WindowFlags.Minimized | SDL.SDL_WindowFlags.Occluded)) != 0;

    private void Present(string path, string args = "")
    {
        // In full screen, the window is minimized through the game's scheduler before the process
        // starts.
        if (_game?.GraphicsDevice?.PresentationParameters?.IsFullScreen == true)
        {
            _game.Scheduler.Add(() =>
            {
                SDL.SDL_MinimizeWindow(_game.Window.Handle);
            }, false);
        }
        
        // A failed launch is logged as a warning and never thrown to the caller.
        try
        {
            Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = true });
        }
        catch (Exception ex)
        {
            _game?.Logger.LogWarning(GeckoCategory.Interop, $"Failed to start process '{path} {args}': {ex}");
        }
    }
    
    public void PresentWebpage(string path) => Present(path);
    
    public void PresentDirectory(string path) => Present(path);
    
    /// <summary>
    /// Launches notepad.exe with the path as its argument.
    /// </summary>
    public void PresentFileInEditor(string path) => Present("notepad.exe", path);

    public void Restart()
    {
        if (MainAssembly == null) return;
        var extension = string.Empty;
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            extension = ".exe";
        }
        
        // Swaps ".dll" for ".exe" on Windows and drops it elsewhere, so "/app/Game.dll" becomes
        // "/app/Game" on Linux.
        var exeName = MainAssembly.Replace(".dll", extension);

        Present(exeName);
    }

    /// <summary>
    /// Falls back to the process path when there is no entry assembly or its location is empty.
    /// </summary>
    public string? MainAssembly => Assembly.GetEntryAssembly()?.Location is { Length: > 0 } location ? location : Environment.ProcessPath;
}
