/*
 * Benchmarks star rating calculation on the current beatmap from two buttons placed in a test
 * screen's scrollable area. One button times 100 calculations run one after another on a
 * background thread and reports the minimum, maximum, average and sum. The other queues 100
 * calculations on a StarsCalcPool and times the pool from activation to finished work. Results go
 * to a notification and to the console.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Beatmaps.Calculation;
using osu.Graphics.Notifications;
using osu.Graphics.UserInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace osu.Tests
{
    internal class StarRatingTest
    {
        private pScrollableArea scrollableArea;

        /// <summary>
        /// Draws into the caller's scrollable area and keeps no other state.
        /// </summary>
        internal StarRatingTest(pScrollableArea scrollableArea)
        {
            this.scrollableArea = scrollableArea;
        }

        public void RunTest()
        {
            // The buttons sit at y 80 and 120, so the content height becomes 120 + 40 = 160.
            float currentY = 80;

            pButton buttonSync = new pButton("Curr 100 iters (sync)",
                new Vector2(50, currentY),
                new Vector2(180, 40),
                1f, Color.Green,
                new EventHandler((object sender, EventArgs e) =>
                {
                    NotificationManager.ShowMessage("Starting test", Color.Green, 2000);
                    // Both handlers start a new thread, so the benchmark runs off the thread that
                    // handles the click.
                    new System.Threading.Thread(TestStarRating).Start();
                }));

            scrollableArea.SpriteManager.Add(buttonSync.SpriteCollection);
            currentY += 40;

            pButton buttonThreaded = new pButton("Curr 100 iters (threaded)",
                new Vector2(50, currentY),
                new Vector2(180, 40),
                1f, Color.Green,
                new EventHandler((object sender, EventArgs e) =>
                {
                    NotificationManager.ShowMessage("Starting test", Color.Green, 2000);
                    new System.Threading.Thread(TestStarRatingThreaded).Start();
                }));

            scrollableArea.SpriteManager.Add(buttonThreaded.SpriteCollection);

            scrollableArea.SetContentDimensions(new Vector2(550, currentY + 40));
        }

        private void TestStarRating()
        {
            List<long> ticks = new List<long>();
            RosuStarRatingCalculator calc = new RosuStarRatingCalculator();

            // Each of the 100 runs gets its own stopwatch, and the list stores whole milliseconds
            // despite its name.
            for (int i = 0; i < 100; i++)
            {
                Stopwatch t = new Stopwatch();
                t.Start();

                calc.CalculateStarRatings(BeatmapManager.Current);

                t.Stop();
                ticks.Add(t.ElapsedMilliseconds);
            }

            // The min and max start at the opposite extremes, so the first entry replaces both.
            long minTicks = Int64.MaxValue;
            long maxTicks = Int64.MinValue;
            long sumTicks = 0;

            for (int i = 0; i < ticks.Count; i++)
            {
                long curr = ticks[i];
                if (curr < minTicks)
                {
                    minTicks = curr;
                }
                if (curr > maxTicks)
                {
                    maxTicks = curr;
                }
                sumTicks += curr;
            }

            // An empty list gives an average of 0 instead of a division by zero.
            double avgTicks = ticks.Count > 0 ? (double)sumTicks / ticks.Count : 0;

            string message = String.Format("Test complete:\nMin ms: {0}\nMax ms: {1}\nAvg: {2}\n\nSum:{3}\nCheck console for individual results", minTicks, maxTicks, avgTicks, sumTicks);

            NotificationManager.ShowMessage(message, Color.Green, 10000);
            Console.WriteLine(message);
            for (int i = 0; i < ticks.Count; i++)
            {
                Console.WriteLine(String.Format("Test result {0}: {1}", i, ticks[i]));
            }
            Console.WriteLine(ticks);
        }

        private void TestStarRatingThreaded()
        {
            StarsCalcPool pool = new StarsCalcPool();
            Stopwatch t = new Stopwatch();

            // The stopwatch runs from the pool's PoolActivated event to its WorkFinished event,
            // covering all 100 queued calculations together.
            pool.PoolActivated += (sender, e) =>
            {
                t.Start();
            };

            pool.WorkFinished += (sender, e) =>
            {
                t.Stop();

                // The average uses integer division, so a total of 1234 ms is shown as 12 ms.
                string message = String.Format("Test complete: {0}ms\nAvg: {1}ms", t.ElapsedMilliseconds, t.ElapsedMilliseconds / 100);

                NotificationManager.ShowMessage(message, Color.Green, 10000);
                Console.WriteLine(message);

                // The pool is disposed inside its own WorkFinished handler once the result is
                // shown.
                pool.Dispose();
            };

            for (int i = 0; i < 100; i++)
            {
                pool.Enqueue(BeatmapManager.Current);
            }
        }
    }
}
