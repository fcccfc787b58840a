namespace GeckoEngine.Graphics;

/// <summary>
///     Describes the axes to perform an operation on.
/// </summary>
[Flags]
public enum Axes
{
    /// <summary>
    /// No axes.
    /// </summary>
    None = 0,
    /// <summary>
    ///     Just the X axis.
    /// </summary>
    X = 1,
    /// <summary>
    ///     Just the Y axis.
    /// </summary>
    Y = 2,
    /// <summary>
    ///     Both axes.
    /// </summary>
    Both = 3,
}
