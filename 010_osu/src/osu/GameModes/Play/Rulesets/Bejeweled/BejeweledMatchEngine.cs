using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public static class BejeweledMatchEngine
    {
        public static List<List<Point>> FindAllMatches(Gem[,] grid)
        {
            int size = grid.GetLength(0);
            List<List<Point>> allMatches = new List<List<Point>>();

            // Horizontal
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size;)
                {
                    List<Point> match = new List<Point>();
                    GemType type = grid[x, y].Type;
                    while (x < size && grid[x, y].Type == type && type != GemType.Hypercube)
                    {
                        match.Add(new Point(x, y));
                        x++;
                    }
                    if (match.Count >= 3)
                        allMatches.Add(match);
                    if (match.Count == 0)
                        x++;
                }
            }

            // Vertical
            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size;)
                {
                    List<Point> match = new List<Point>();
                    GemType type = grid[x, y].Type;
                    while (y < size && grid[x, y].Type == type && type != GemType.Hypercube)
                    {
                        match.Add(new Point(x, y));
                        y++;
                    }
                    if (match.Count >= 3)
                        allMatches.Add(match);
                    if (match.Count == 0)
                        y++;
                }
            }

            return allMatches;
        }

        public static List<LightningMatch> FindLightningMatches(Gem[,] grid)
        {
            int size = grid.GetLength(0);
            bool[,] processed = new bool[size, size];
            List<LightningMatch> lightningMatches = new List<LightningMatch>();

            for (int x = 0; x < size; x++)
            {
                for (int y = 0; y < size; y++)
                {
                    if (processed[x, y] || grid[x, y].Type == GemType.Empty || grid[x, y].Type == GemType.Hypercube)
                        continue;

                    GemType type = grid[x, y].Type;

                    // Find L-shapes (5 gems)
                    List<Point> lShape = CheckLShape(grid, x, y, type, processed);
                    if (lShape.Count >= 5)
                    {
                        // Find center gem (the one with most connections)
                        Point center = GetShapeCenter(lShape);
                        lightningMatches.Add(new LightningMatch(lShape, center));
                        
                        foreach (var p in lShape)
                            processed[p.X, p.Y] = true;
                        continue;
                    }

                    // Find T-shapes (5 gems)
                    List<Point> tShape = CheckTShape(grid, x, y, type, processed);
                    if (tShape.Count >= 5)
                    {
                        // Find center gem (the one with most connections)
                        Point center = GetShapeCenter(tShape);
                        lightningMatches.Add(new LightningMatch(tShape, center));
                        
                        foreach (var p in tShape)
                            processed[p.X, p.Y] = true;
                    }
                }
            }

            return lightningMatches;
        }

        public class LightningMatch
        {
            public List<Point> Points;
            public Point Center;

            public LightningMatch(List<Point> points, Point center)
            {
                Points = points;
                Center = center;
            }
        }

        // L-shape consists of two perpendicular lines of 3+ gems
        private static List<Point> CheckLShape(Gem[,] grid, int startX, int startY, GemType type, bool[,] processed)
        {
            if (processed[startX, startY] || grid[startX, startY].Type != type)
                return new List<Point>();

            List<Point> bestShape = new List<Point>();

            // Try all four possible L-shapes (4 rotations) with this gem as the CORNER
            // Directions: (1,1), (-1,1), (1,-1), (-1,-1) represent diagonal combinations
            int[][] cornerDirs = { new[] {1, 1}, new[] {-1, 1}, new[] {1, -1}, new[] {-1, -1} };

            for (int cornerIdx = 0; cornerIdx < cornerDirs.Length; cornerIdx++)
            {
                int dx1 = cornerDirs[cornerIdx][0];
                int dy1 = cornerDirs[cornerIdx][1];

                // This corner connects to a line in direction dx1 and perpendicular line in direction dy1
                List<Point> line1 = GetLine(grid, startX, startY, dx1, 0, type);  // Horizontal
                List<Point> line2 = GetLine(grid, startX, startY, 0, dy1, type);  // Vertical

                // Need at least 3 gems in each perpendicular line for an L-shape
                if (line1.Count >= 3 && line2.Count >= 3)
                {
                    // Combine: need line1 + line2 with corner counted once
                    List<Point> shape = new List<Point>(line1);
                    foreach (Point p in line2)
                    {
                        if (!Contains(shape, p))
                            shape.Add(p);
                    }

                    if (shape.Count > bestShape.Count)
                    {
                        bestShape = shape;
                    }
                }
            }

            // L-shape is only valid if it has 5+ gems
            if (bestShape.Count < 5)
                return new List<Point>();

            return bestShape;
        }

        // T-shape consists of center horizontal line + vertical line through its middle
        // OR center vertical line + horizontal line through its middle
        private static List<Point> CheckTShape(Gem[,] grid, int startX, int startY, GemType type, bool[,] processed)
        {
            if (processed[startX, startY] || grid[startX, startY].Type != type)
                return new List<Point>();

            List<Point> bestShape = new List<Point>();

            // Try both orientations for each possible center gem position
            // Orientation 1: Horizontal main line with vertical stem at center
            // Orientation 2: Vertical main line with horizontal stem at center

            // Orientation 1: Check if this gem is at the center of a horizontal line
            List<Point> horizontalMainLine = GetLineFromCenter(grid, startX, startY, true, type);
            if (horizontalMainLine.Count >= 3)
            {
                // Check for vertical stem going up
                List<Point> verticalStemUp = GetLine(grid, startX, startY, 0, 1, type);
                if (verticalStemUp.Count >= 3)
                {
                    List<Point> tShape = Combine(horizontalMainLine, verticalStemUp);
                    if (tShape.Count > bestShape.Count)
                        bestShape = tShape;
                }

                // Check for vertical stem going down
                List<Point> verticalStemDown = GetLine(grid, startX, startY, 0, -1, type);
                if (verticalStemDown.Count >= 3)
                {
                    List<Point> tShape = Combine(horizontalMainLine, verticalStemDown);
                    if (tShape.Count > bestShape.Count)
                        bestShape = tShape;
                }
            }

            // Orientation 2: Check if this gem is at the center of a vertical line
            List<Point> verticalMainLine = GetLineFromCenter(grid, startX, startY, false, type);
            if (verticalMainLine.Count >= 3)
            {
                // Check for horizontal stem going right
                List<Point> horizontalStemRight = GetLine(grid, startX, startY, 1, 0, type);
                if (horizontalStemRight.Count >= 3)
                {
                    List<Point> tShape = Combine(verticalMainLine, horizontalStemRight);
                    if (tShape.Count > bestShape.Count)
                        bestShape = tShape;
                }

                // Check for horizontal stem going left
                List<Point> horizontalStemLeft = GetLine(grid, startX, startY, -1, 0, type);
                if (horizontalStemLeft.Count >= 3)
                {
                    List<Point> tShape = Combine(verticalMainLine, horizontalStemLeft);
                    if (tShape.Count > bestShape.Count)
                        bestShape = tShape;
                }
            }

            // T-shape is only valid if it has 5+ gems
            if (bestShape.Count < 5)
                return new List<Point>();

            return bestShape;
        }

        private static List<Point> GetLine(Gem[,] grid, int startX, int startY, int dx, int dy, GemType type)
        {
            List<Point> line = new List<Point>();
            int size = grid.GetLength(0);
            int x = startX;
            int y = startY;

            while (x >= 0 && x < size && y >= 0 && y < size && grid[x, y].Type == type)
            {
                line.Add(new Point(x, y));
                x += dx;
                y += dy;
            }
            return line;
        }

        private static List<Point> GetLineFromCenter(Gem[,] grid, int centerX, int centerY, bool horizontal, GemType type)
        {
            List<Point> line = new List<Point>();

            // Start with center gem
            line.Add(new Point(centerX, centerY));

            if (horizontal)
            {
                // Go left from center
                List<Point> leftPart = GetLine(grid, centerX - 1, centerY, -1, 0, type);
                for (int i = leftPart.Count - 1; i >= 0; i--)
                    line.Insert(0, leftPart[i]);

                // Go right from center
                List<Point> rightPart = GetLine(grid, centerX + 1, centerY, 1, 0, type);
                foreach (Point p in rightPart)
                    line.Add(p);
            }
            else
            {
                // Go down from center
                List<Point> downPart = GetLine(grid, centerX, centerY - 1, 0, -1, type);
                for (int i = downPart.Count - 1; i >= 0; i--)
                    line.Insert(0, downPart[i]);

                // Go up from center
                List<Point> upPart = GetLine(grid, centerX, centerY + 1, 0, 1, type);
                foreach (Point p in upPart)
                    line.Add(p);
            }

            return line;
        }

        private static List<Point> Combine(List<Point> a, List<Point> b)
        {
            List<Point> combo = new List<Point>(a);
            foreach (Point p in b)
            {
                if (!Contains(combo, p))
                    combo.Add(p);
            }
            return combo;
        }

        private static bool Contains(List<Point> list, Point p)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].X == p.X && list[i].Y == p.Y)
                    return true;
            }
            return false;
        }

        private static Point GetShapeCenter(List<Point> shape)
        {
            // The center gem is the one with the most adjacent neighbors in the shape
            // This identifies the central junction point of the L or T figure
            Point center = shape[0];
            int maxConnections = 0;

            for (int i = 0; i < shape.Count; i++)
            {
                Point current = shape[i];
                int connections = 0;

                // Count how many gems in the shape are adjacent to this gem
                for (int j = 0; j < shape.Count; j++)
                {
                    Point neighbor = shape[j];

                    // Check if they're adjacent by comparing coordinates directly
                    int dx = Math.Abs(current.X - neighbor.X);
                    int dy = Math.Abs(current.Y - neighbor.Y);

                    if ((dx == 1 && dy == 0) || (dx == 0 && dy == 1))
                    {
                        connections++;
                    }
                }

                if (connections > maxConnections)
                {
                    maxConnections = connections;
                    center = current;
                }
            }

            return center;
        }
    }
}
