/*
 * Image file formats the graphics code can choose between, JPEG and PNG.
 */
namespace osu.Graphics
{
    internal enum ImageFileFormat
    {
        Jpg,
        Png,
    }
}
