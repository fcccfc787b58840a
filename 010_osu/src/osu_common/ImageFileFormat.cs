/*
 * Image formats numbered 0 to 2 in order, hidden from COM.
 */
namespace osu_common
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum ImageFileFormat
    {
        Bmp,
        Jpg,
        Png
    }
}
