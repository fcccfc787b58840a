/*
 * Choices for a painter: tools, canvas and export sizes, export formats, palette groups and an
 * asset selector.
 */
namespace osu.GameModes.Play.Rulesets.GaldaRexPainter
{
    enum ToolMode { Brush, Selection, Fill, Eyedropper }
    enum PainterCanvasSize { S16=16, S32=32, S64=64, S128=128, S256=256, S512=512 }
    /// <summary>
    /// Original is 0, and every other value equals its size, so S2048 casts to 2048.
    /// </summary>
    enum ExportImageSize { Original=0, S512=512, S1024=1024, S2048=2048, S4096=4096 }
    enum ExportImageFormat { Png, Jpeg, Bmp, Gif, Tiff, Ico }
    enum ColorPaletteType { Default, Custom, Recent, Reds, Blues, Greens, Yellows, Oranges, Purples, Browns, Teals }

    public enum GaldaRexPainterAsset { Alpha, Beta, Current }
}
