/*
 * Picks a small set of representative colors from a bitmap. Pixels sampled on a grid seed one Box,
 * the Box with the largest ColorRange is repeatedly split, and each remaining Box yields one color
 * through AverageColor.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace osu.GameModes.Edit.Forms
{
    public class MedianCutQuantizer
    {
        public static List<Color> GetDominantColors(Bitmap bitmap, int colorCount)
        {
            List<Color> colorList = new List<Color>();
            // Every fifth row and column is sampled, so a 100x50 image gives 20*10 = 200 samples.
            for (int y = 0; y < bitmap.Height; y += 5)
                for (int x = 0; x < bitmap.Width; x += 5)
                    colorList.Add(bitmap.GetPixel(x, y));

            Box firstBox = new Box(colorList);

            List<Box> colorBoxes = new List<Box>();
            colorBoxes.Add(firstBox);

            // A colorCount of 1 or less skips splitting and returns one color.
            while (colorBoxes.Count < colorCount)
            {
                // Find the largest box in terms of color range
                Box boxToSplit = null;
                int maxRange = int.MinValue;
                for (int i = 0; i < colorBoxes.Count; i++)
                {
                    int range = colorBoxes[i].ColorRange();
                    if (range > maxRange)
                    {
                        maxRange = range;
                        boxToSplit = colorBoxes[i];
                    }
                }

                if (boxToSplit == null) break;
                // Only the widest box is tested, so the loop stops even if a narrower box could
                // still split.
                if (!boxToSplit.CanSplit()) break;

                List<Box> newBoxes = boxToSplit.SplitBox();
                // The split box is replaced by its parts.
                colorBoxes.Remove(boxToSplit);
                for (int i = 0; i < newBoxes.Count; i++)
                {
                    colorBoxes.Add(newBoxes[i]);
                }
            }
            List<Color> colors = new List<Color>();
            for (int i = 0; i < colorBoxes.Count; i++)
                colors.Add(colorBoxes[i].AverageColor());

            return colors;
        }
    }
}
