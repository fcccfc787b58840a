/*
 * Builds a polyline of health values from a score and reveals it progressively on the results
 * screen. The constructor thins the recorded points, maps them into the given screen region and
 * stores one segment per pair of neighbouring points, adding up their lengths. Each Draw call
 * works out how much of that total length should be visible at the current time and rebuilds the
 * visible list from it.
 */
using System;
using System.Collections.Generic;

using osu.GameplayElements.Scoring;
using osu.Graphics.Primitives;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.GameModes.Ranking
{
    public class HPGraphElement
    {
        private Score score;

        /// <summary>
        /// Every segment of the graph, in order; drawList holds the part revealed so far, with its
        /// last segment possibly shortened.
        /// </summary>
        private List<Line> graphLine = new List<Line>();
        private List<Line> drawList = new List<Line>();

        private int startTime;
        private int lengthMS;

        /// <summary>
        /// Sum of all segment lengths in screen space, used as the full length of the reveal.
        /// </summary>
        private double graphLength;

        internal bool Finished;

        internal HPGraphElement(int startTime, int lengthMS, Score score, RectangleF region)
        {
            this.score = score;
            this.startTime = startTime;
            this.lengthMS = lengthMS;

            if (score.hpGraph == null || score.hpGraph.Count == 0)
                return;

            // The X range is read before thinning, so the graph still stretches across the whole
            // region width.
            float leftX = score.hpGraph[0].X, rightX = score.hpGraph[score.hpGraph.Count - 1].X;
            float scalingFactor = region.Width / (rightX - leftX);

            List<Vector2> graphPoints = new List<Vector2>();
            graphPoints.AddRange(score.hpGraph);

            while (graphPoints.Count > 100)
            {
                // Removes every second point, working from the end so that lower indices do not
                // shift. For example, 250 points drop to 125 and then to 62.
                for (int i = graphPoints.Count - 1; i >= 0 && i < graphPoints.Count; i -= 2)
                    graphPoints.RemoveAt(i);
            }

            Vector2[] graph = graphPoints.ToArray();

            for (int i = 0; i < graph.Length; i++)
            {
                graph[i].X = GameBase.WindowRatio * ((graph[i].X - leftX) * scalingFactor + region.X) + GameBase.WindowOffsetX;

                // A segment's colour comes from its end point: above half health it is green,
                // otherwise red.
                bool greenLine = graph[i].Y > 0.5f;
                // Y is inverted so that full health sits at the top of the region.
                graph[i].Y = GameBase.WindowRatio * ((1 - graph[i].Y) * region.Height + region.Y);

                if (i > 0)
                {
                    Line l = new Line(graph[i - 1], graph[i], 1, greenLine ? Color.YellowGreen : Color.Red);
                    graphLine.Add(l);
                    graphLength += l.rho;
                }
            }
        }

        internal void Draw()
        {
            int snapshotTime = GameBase.Time - startTime;

            if (graphLine.Count > 0)
            {
                if (snapshotTime <= lengthMS || !Finished)
                {
                    //Check if we need to update the display list.
                    drawList.Clear();

                    // At 500 ms into a 1000 ms reveal, half of graphLength is targeted.
                    double goalLength = graphLength * Math.Min(lengthMS, (float)snapshotTime / lengthMS);

                    int index = 0;
                    do
                    {
                        // Whole segments are taken while the remaining length is longer than they
                        // are.
                        if (goalLength > graphLine[index].rho)
                        {
                            drawList.Add(graphLine[index]);
                            goalLength -= graphLine[index++].rho;
                            continue;
                        }
                        else
                        {
                            // The last segment is cut at the remaining length, measured along its
                            // direction.
                            drawList.Add(new Line(
                                graphLine[index].p1,
                                graphLine[index].p1
                                + Vector2.Normalize(graphLine[index].p2 - graphLine[index].p1) * (float)goalLength,
                                0, graphLine[index].color));
                            break;
                        }
                    } while (index != graphLine.Count);

                    // Finished is set only once every segment has been fully taken.
                    if (index == graphLine.Count)
                        Finished = true;
                }
            }

            if (drawList.Count >= 1)
                GameBase.LineManager.Draw(drawList, 2, Color.Green, 0, "StandardNoGradient", true);
        }
    }
}
