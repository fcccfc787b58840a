namespace osu
{
    /// <summary>
    /// Small pictures built in code, as AARRGGBB pixels row by row.
    /// </summary>
    internal static class PixelIcons
    {
        internal const uint W = 0xFFFFFFFF;

        internal static uint[] FilledRect(int w, int h, uint colour)
        {
            uint[] pixels = new uint[w * h];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = colour;
            return pixels;
        }

        internal static uint[] HollowRect(int w, int h, int thickness, uint colour)
        {
            uint[] pixels = new uint[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    if (x < thickness || y < thickness || x >= w - thickness || y >= h - thickness)
                        pixels[x + y * w] = colour;
            return pixels;
        }
    }
}
