/*
 * Platform host contract. It supplies log sinks, hardware info, the font renderer type, default
 * window size and platform flags. It also opens webpages, folders or files and restarts the game.
 */
using System.Diagnostics.CodeAnalysis;
using GeckoEngine.Host.Hardware;
using NotEnoughLogs.Sinks;

namespace GeckoEngine.Host;

/// <summary>
/// Tells the trimmer to keep the public constructors of implementing types.
/// </summary>
[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors)]
public interface IGameHost
{
    IEnumerable<ILoggerSink> CreateLogSinks();
    IHardwareGatherer CreateHardwareInfo();

    void OnGameInitialized(GeckoGame game);

    Type FontRendererType { get; }

    string MainAssembly { get; }
    string OperatingSystemName { get; }
    bool IsMobile { get; }
    int DefaultWidth { get; }
    int DefaultHeight { get; }
    bool IsMinimized { get; }
    void PresentWebpage(string path);
    void PresentDirectory(string path);
    void PresentFileInEditor(string path);
    void Restart();
}
