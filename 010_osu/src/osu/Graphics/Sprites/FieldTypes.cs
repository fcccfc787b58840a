/*
 * The coordinate space a sprite's position is given in. Standard fields are the 640x480 field
 * scaled to the window height; the Snap variants anchor that field to an edge or the centre of a
 * wider window, and NoScale keeps the art at its own pixel size. Window is the scaled field pinned
 * to the window's left, Native is plain window pixels, Gamefield the 512x384 play area. TopLeft and
 * NativeFullscreen are the Window field of art made for 1024x768: a texture pixel spans 1/1.6 of a unit,
 * and the sprite always takes its VectorScale. Centre and TopCentre are the scaled field with its origin at the
 * window's centre or top centre.
 */
namespace osu.Graphics.Sprites
{
    public enum FieldTypes
    {
        Window,
        WindowNone,
        WindowNoneExact,
        WindowScaleOnly,
        Standard,
        StandardSnapTopLeft,
        StandardSnapTopCentre,
        StandardSnapRight,
        StandardSnapCentre,
        StandardSnapCentreLeft,
        StandardSnapCentreRight,
        StandardSnapBottom,
        StandardSnapBottomCentre,
        StandardSnapBottomRight,
        StandardNoScale,
        StandardNoScaleExactCoordinates,
        StandardNoScaleSnapTopCentre,
        StandardNoScaleSnapRight,
        StandardNoScaleSnapCentre,
        StandardNoScaleSnapCentreLeft,
        StandardNoScaleSnapBottomRight,
        Native,
        NativeStandardScale,
        NativeSnapTopCentre,
        NativeSnapBottomCentre,
        Gamefield,
        GamefieldFull,
        Gamefield512x384,
        TopLeft,
        NativeFullscreen,
        Centre,
        TopCentre
    }
}
