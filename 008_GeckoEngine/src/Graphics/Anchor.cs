namespace GeckoEngine.Graphics;

/// <summary>
///     Specifies the 3 vertical and/or 3 horizontal locations on the parent.
/// </summary>
[Flags]
public enum Anchor
{
    TopLeft = YTop | XLeft,
    TopCentre = YTop | XCentre,
    TopRight = YTop | XRight,
    CentreLeft = YCentre | XLeft,
    Centre = YCentre | XCentre,
    CentreRight = YCentre | XRight,
    BottomLeft = YBottom | XLeft,
    BottomCentre = YBottom | XCentre,
    BottomRight = YBottom | XRight,
    YTop = 0b001,
    YCentre = 0b010,
    YBottom = 0b100,
    XLeft = 0b001_000,
    XCentre = 0b010_000,
    XRight = 0b100_000,
}
