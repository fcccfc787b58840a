/*
 * A box of colours for the median-cut quantizer: its range is the widest spread of one of its
 * channels, and it splits at the median of that channel into two boxes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace osu.GameModes.Edit.Forms
{
    internal sealed class Box
    {
        private readonly List<Color> colors;

        internal Box(List<Color> colors)
        {
            this.colors = colors;
        }

        private static int channel(Color c, int index) => index == 0 ? c.R : index == 1 ? c.G : c.B;

        private int range(int index) => colors.Max(c => channel(c, index)) - colors.Min(c => channel(c, index));

        private int widestChannel() => Enumerable.Range(0, 3).OrderByDescending(range).First();

        internal int ColorRange() => range(widestChannel());

        /// <summary>
        /// Only a box of at least two different colours splits.
        /// </summary>
        internal bool CanSplit() => ColorRange() > 0;

        internal List<Box> SplitBox()
        {
            int index = widestChannel();
            List<Color> sorted = colors.OrderBy(c => channel(c, index)).ToList();
            int median = sorted.Count / 2;
            return new List<Box> { new Box(sorted.GetRange(0, median)), new Box(sorted.GetRange(median, sorted.Count - median)) };
        }

        internal Color AverageColor() =>
            Color.FromArgb((int)colors.Average(c => c.R), (int)colors.Average(c => c.G), (int)colors.Average(c => c.B));
    }
}
