/*
 * Wraps one fixed colour so drawables can fetch it from the dependency container.
 */
using System.Drawing;

namespace GeckoEngine;

public class ColourProvider(Color color)
{
    public readonly Color Color = color;
}
