using GeckoEngine.Host;

namespace GeckoEngine.Configuration;

/// <summary>
///     The configuration that <see cref="GeckoGame"/> stores before starting.
/// </summary>
public struct GeckoEngineConfig
{
    /// <summary>
    ///     Whether to turn on experimental multithreading support.
    /// </summary>
    public bool UseMultithreading;

    /// <summary>
    ///     Whether or not to start an OpenXR instance.
    /// </summary>
    public bool UseOpenXR;

    /// <summary>
    ///     Whether to display the log viewer at start.
    /// </summary>
    public bool ShowLog;

    /// <summary>
    ///     Whether to force mobile rendering.
    /// </summary>
    public bool ForceMobile;
}
