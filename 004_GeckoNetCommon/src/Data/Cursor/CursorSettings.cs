/*
 * Bit flags; Default is Rotate|TrailRotate|Expand|Centre, value 29, and ShowMiddle equals
 * HasMiddle.
 */
namespace GeckoNet.Common.Data.Cursor;

[Flags]
public enum CursorSettings : byte
{
    None = 0,
    Default = Rotate | TrailRotate | Expand | Centre,

    Rotate = 1,
    TrailRotate = 4,
    Expand = 8,
    Centre = 16,

    HasMiddle = 32,
    ShowMiddle = HasMiddle,
}
