/*
 * The direction a blur runs in: the blur renderer loads one shader for each (BlurVertical, BlurHorizontal).
 */
namespace osu.Graphics.Renderers
{
    public enum BlurType
    {
        Vertical,
        Horizontal
    }
}
