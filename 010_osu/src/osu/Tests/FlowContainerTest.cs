/*
 * Animates a flowing grid of coloured boxes inside a scrollable area. A repeating scheduled task
 * adds a new box every 100 ticks, and each box fades in and later fades out. When a box is
 * removed, the survivors move back into place. The list of active boxes, the next free slot in
 * currentPosition and the isTestRunning flag are shared by all the scheduled callbacks. StopTest
 * clears the flag so that callbacks still pending return early, then removes every box and
 * collapses the content height to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.GameplayElements.Beatmaps;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Tests
{
    internal class FlowContainerTest
    {
        private pScrollableArea scrollableArea;
        private List<pSprite> activeBoxes;
        private float boxWidth = 100f;
        private float boxHeight = 100f;
        private const float spacing = 4f;
        private Vector2 currentPosition;
        private Random rand;
        /// <summary>
        /// Checked at the start of every scheduled callback. StopTest clears it, and RunTest sets
        /// it again.
        /// </summary>
        private bool isTestRunning;
        /// <summary>
        /// The repeating task that adds the boxes; StopTest and the next RunTest cancel it.
        /// </summary>
        private ScheduledDelegate addBoxes;

        public FlowContainerTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
            this.activeBoxes = new List<pSprite>();
            this.currentPosition = new Vector2(40, 80); // Starting position
            this.rand = new Random();
            this.isTestRunning = true;
        }

        public void RunTest()
        {
            isTestRunning = true;
            addBoxes?.Cancel();
            addBoxes = GameBase.Scheduler.AddDelayed(() => {
                if (!isTestRunning) return;

                if (scrollableArea != null)
                {
                    // Next(256) yields 0 to 255, so each channel covers the full byte range.
                    Color randomColor = new Color((byte)rand.Next(256), (byte)rand.Next(256), (byte)rand.Next(256));
                    // The upper bound is exclusive, so each box lives for 3000 to 14999 before it
                    // starts fading out.
                    int randomDelay = rand.Next(3000, 15000);
                    pSprite box = CreateBox(randomColor, new Vector2(boxWidth, boxHeight), currentPosition);

                    box.FadeInFromZero(1000);

                    GameBase.Scheduler.AddDelayed(() => {
                        if (!isTestRunning) return;
                        box.FadeOutFromOne(1000);
                        GameBase.Scheduler.AddDelayed(() => {
                            if (!isTestRunning) return;
                            // Removal matches the box by reference, using the instance captured by
                            // this closure.
                            activeBoxes.Remove(box);
                            scrollableArea.SpriteManager.Remove(box);
                            // After a removal, the remaining boxes reflow from the start position
                            // in list order, and the content height is then recomputed from the
                            // new end slot.
                            RepositionBoxes();
                            UpdateScrollableAreaHeight();
                        }, 1000); // Allow 1 second for fade out
                    }, randomDelay);

                    // This add happens after the removal callbacks are scheduled, but they fire at
                    // least 3000 later, so the box is always in the list by then.
                    scrollableArea.SpriteManager.Add(box);
                    activeBoxes.Add(box);

                    // Update position for the next box
                    currentPosition.X += 60f + spacing;

                    // Check if the current row is full
                    if (currentPosition.X + box.VectorScale.X > scrollableArea.DisplayRectangle.Width)
                    {
                        currentPosition.X = 40; // Reset X position to start
                        currentPosition.Y += 60f + spacing; // Move to the next row
                    }

                    UpdateScrollableAreaHeight();
                }
            }, 100, true); // Repeat adding boxes every 100ms
        }

        public void StopTest()
        {
            isTestRunning = false;
            addBoxes?.Cancel();

            // Clear all active boxes from the scrollable area
            foreach (var box in activeBoxes)
            {
                // This only removes the sprites from the area. Boxes whose removal callbacks are
                // still pending are skipped by those callbacks once the flag is false.
                scrollableArea.SpriteManager.Remove(box);
            }
            activeBoxes.Clear();

            // Reset the scrollable area dimensions
            scrollableArea.SetContentDimensions(new Vector2(scrollableArea.DisplayRectangle.Width, 0));
        }

        private pSprite CreateBox(Color color, Vector2 size, Vector2 position)
        {
            // A one-pixel white texture is stretched by VectorScale to the requested size and
            // tinted with the colour.
            var box = new pSprite(GameBase.WhitePixel, FieldTypes.Standard, OriginTypes.TopLeft, ClockTypes.Game, position, 0.999f, true, color)
            {
                VectorScale = size,
                UseVectorScale = true,
                IsClickable = true
            };

            return box;
        }

        private void RepositionBoxes()
        {
            // Restarts at the same origin that the constructor uses, so the slots match those
            // first handed out.
            currentPosition = new Vector2(40, 80);
            foreach (var box in activeBoxes)
            {
                // Moves each box to its new slot over 50 rather than snapping it there.
                box.MoveTo(currentPosition, 50);

                // Update position for the next box
                currentPosition.X += 60f + spacing;

                // Check if the current row is full
                if (currentPosition.X + box.VectorScale.X > scrollableArea.DisplayRectangle.Width)
                {
                    currentPosition.X = 40; // Reset X position to start
                    currentPosition.Y += 60f + spacing; // Move to the next row
                }
            }
        }

        private void UpdateScrollableAreaHeight()
        {
            // currentPosition points at the next free slot, so the height runs to the bottom of
            // that slot. For example, with one box at y = 80, the height is 180. Right after a
            // wrap, the height also includes the empty new row.
            float contentHeight = currentPosition.Y + boxHeight;
            scrollableArea.SetContentDimensions(new Vector2(scrollableArea.DisplayRectangle.Width, contentHeight));
        }
    }
}
