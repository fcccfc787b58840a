/*
 * Declares four named sections, valued 0 to 3 in declaration order.
 */
namespace osu.Graphics.Skinning
{
    public enum Section
    {
        General,
        Colours,
        Fonts,
        Mania
    }
}
