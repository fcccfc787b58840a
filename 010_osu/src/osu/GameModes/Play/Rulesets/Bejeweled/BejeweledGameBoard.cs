/*
 * The 8x8 board of the match-three minigame: a swap that makes a match clears it (four in a line leave a
 * flame gem, five a hypercube, an L or T a lightning gem) and scores, one that makes none is undone; the
 * gems above fall into the gaps and new ones come in from the top, and each further match is a cascade wave.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace osu.GameModes.Play.Rulesets.Bejeweled
{
    public class BejeweledGameBoard
    {
        public const int Size = 8;
        private const int PointsPerGem = 10;
        private const int DropSpeed = 60;

        /// <summary>
        /// How many of the gem kinds (from Ladybug on) a new gem is picked from.
        /// </summary>
        public static int BasicTypes = 7;

        public class GemDrop
        {
            public int Column;
            public int FromRow;
            public int ToRow;
            public int Speed;
        }

        public Gem[,] Grid = new Gem[Size, Size];
        public uint Score;
        public float ExternalComboMultiplier = 1.0f;
        public int cascadeDepthThisMove;

        public event Action<uint> OnScoreChanged;
        public event Action<List<GemDrop>> OnBoardRefilled;
        public event Action<int> OnCascadeWaveStarted;

        private readonly BejeweledStatsTracker stats;

        public BejeweledGameBoard(BejeweledStatsTracker stats)
        {
            this.stats = stats;
            Initialize();
        }

        /// <summary>
        /// Fills the board with gems that make no match yet but leave at least one move.
        /// </summary>
        public void Initialize()
        {
            Score = 0;
            cascadeDepthThisMove = 0;
            do
            {
                for (int x = 0; x < Size; x++)
                    for (int y = 0; y < Size; y++)
                    {
                        GemType t;
                        do t = randomType();
                        while ((x >= 2 && Grid[x - 1, y].Type == t && Grid[x - 2, y].Type == t) ||
                               (y >= 2 && Grid[x, y - 1].Type == t && Grid[x, y - 2].Type == t));
                        Grid[x, y] = new Gem(t);
                    }
            } while (!HasValidMoves());
        }

        /// <summary>
        /// Swaps two neighbouring gems. A hypercube clears every gem of the kind it is swapped with; otherwise the
        /// swap stands only when it makes a match, which is then cleared, and is undone when it makes none.
        /// </summary>
        public bool TrySwap(Point a, Point b)
        {
            if (Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y) != 1 || !inside(a) || !inside(b))
                return false;

            cascadeDepthThisMove = 0;

            if (Grid[a.X, a.Y].Type == GemType.Hypercube || Grid[b.X, b.Y].Type == GemType.Hypercube)
            {
                Point cube = Grid[a.X, a.Y].Type == GemType.Hypercube ? a : b;
                Point other = cube == a ? b : a;
                ProcessHypercubeIgnite(cube, Grid[other.X, other.Y].Type);
                OnBoardRefilled?.Invoke(CollapseAndRefill());
                return true;
            }

            swap(a, b);
            if (!resolveMatches(new[] { a, b }))
            {
                swap(a, b);
                return false;
            }

            OnBoardRefilled?.Invoke(CollapseAndRefill());
            return true;
        }

        /// <summary>
        /// After the gems have fallen: clears the matches they made as the next cascade wave and refills, or,
        /// when there are none, ends the move (cascadeDepthThisMove goes back to 0).
        /// </summary>
        public void ContinueCascades()
        {
            if (!resolveMatches(null))
            {
                cascadeDepthThisMove = 0;
                return;
            }

            OnBoardRefilled?.Invoke(CollapseAndRefill());
        }

        /// <summary>
        /// Whether some swap of two neighbours would make a match (a hypercube can always be swapped).
        /// </summary>
        public bool HasValidMoves()
        {
            for (int x = 0; x < Size; x++)
                for (int y = 0; y < Size; y++)
                {
                    if (Grid[x, y].Type == GemType.Hypercube)
                        return true;
                    foreach (Point n in new[] { new Point(x + 1, y), new Point(x, y + 1) })
                    {
                        if (!inside(n))
                            continue;
                        Point p = new Point(x, y);
                        swap(p, n);
                        bool match = BejeweledMatchEngine.FindAllMatches(Grid).Count > 0;
                        swap(p, n);
                        if (match)
                            return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// A flame gem goes off: the gems around it are cleared.
        /// </summary>
        public void ProcessFlameEffect(Point pos)
        {
            List<Point> area = new List<Point>();
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    if ((dx != 0 || dy != 0) && inside(new Point(pos.X + dx, pos.Y + dy)))
                        area.Add(new Point(pos.X + dx, pos.Y + dy));
            clear(area);
        }

        /// <summary>
        /// A lightning gem goes off: its row and column are cleared.
        /// </summary>
        public void ProcessLightningEffect(Point pos)
        {
            List<Point> lines = new List<Point>();
            for (int i = 0; i < Size; i++)
            {
                if (i != pos.X) lines.Add(new Point(i, pos.Y));
                if (i != pos.Y) lines.Add(new Point(pos.X, i));
            }
            clear(lines);
        }

        /// <summary>
        /// A hypercube goes off with a gem kind: it and every gem of that kind are cleared.
        /// </summary>
        public void ProcessHypercubeIgnite(Point pos, GemType type)
        {
            List<Point> same = new List<Point> { pos };
            for (int x = 0; x < Size; x++)
                for (int y = 0; y < Size; y++)
                    if (Grid[x, y].Type == type && (x != pos.X || y != pos.Y))
                        same.Add(new Point(x, y));
            clear(same);
        }

        /// <summary>
        /// Lets the gems fall into the empty cells and fills each column from the top; answers every gem's fall.
        /// </summary>
        public List<GemDrop> CollapseAndRefill()
        {
            List<GemDrop> drops = new List<GemDrop>();
            for (int x = 0; x < Size; x++)
            {
                int write = Size - 1;
                for (int y = Size - 1; y >= 0; y--)
                {
                    if (Grid[x, y].IsEmpty())
                        continue;
                    if (write != y)
                    {
                        Grid[x, write] = Grid[x, y];
                        drops.Add(new GemDrop { Column = x, FromRow = y, ToRow = write, Speed = DropSpeed });
                    }
                    write--;
                }

                for (int y = write; y >= 0; y--)
                {
                    Grid[x, y] = new Gem(randomType());
                    drops.Add(new GemDrop { Column = x, FromRow = y - write - 1, ToRow = y, Speed = DropSpeed });
                }
            }
            return drops;
        }

        /// <summary>
        /// Clears the matches on the board as one cascade wave, leaving special gems where a match was long or
        /// crossed; false when there is no match.
        /// </summary>
        private bool resolveMatches(Point[] moved)
        {
            List<List<Point>> straight = BejeweledMatchEngine.FindAllMatches(Grid);
            straight.RemoveAll(m => Grid[m[0].X, m[0].Y].IsEmpty());
            if (straight.Count == 0)
                return false;

            List<BejeweledMatchEngine.LightningMatch> lightning = BejeweledMatchEngine.FindLightningMatches(Grid);
            stats?.RecordMatches(straight, lightning);

            cascadeDepthThisMove++;
            OnCascadeWaveStarted?.Invoke(cascadeDepthThisMove);

            // Each special gem is made at the moved gem when it is part of the match, or else in its middle.
            List<KeyValuePair<Point, Gem>> specials = new List<KeyValuePair<Point, Gem>>();
            foreach (BejeweledMatchEngine.LightningMatch l in lightning)
                specials.Add(new KeyValuePair<Point, Gem>(pick(l.Points, l.Center, moved),
                    new Gem(Grid[l.Center.X, l.Center.Y].Type) { IsLightning = true }));
            foreach (List<Point> m in straight)
            {
                if (m.Count < 4 || lightning.Exists(l => l.Points.Contains(m[0])))
                    continue;
                specials.Add(new KeyValuePair<Point, Gem>(pick(m, m[m.Count / 2], moved),
                    m.Count >= 5 ? new Gem(GemType.Hypercube) : new Gem(Grid[m[0].X, m[0].Y].Type) { IsFlame = true }));
            }

            List<Point> cleared = new List<Point>();
            foreach (List<Point> m in straight)
                cleared.AddRange(m);
            clear(cleared);

            foreach (KeyValuePair<Point, Gem> s in specials)
            {
                Grid[s.Key.X, s.Key.Y] = s.Value;
                stats?.RecordSpecialGemCreated(s.Value.Type, s.Value.IsFlame, s.Value.IsLightning);
            }
            return true;
        }

        /// <summary>
        /// Empties the cells and scores their gems; a flame or lightning gem among them goes off in turn.
        /// </summary>
        private void clear(List<Point> cells)
        {
            int count = 0;
            List<Point> ignite = new List<Point>();
            foreach (Point p in cells)
            {
                Gem g = Grid[p.X, p.Y];
                if (g.IsEmpty())
                    continue;
                if (g.IsFlame || g.IsLightning)
                    ignite.Add(p);
                else
                    Grid[p.X, p.Y] = new Gem(GemType.Empty);
                count++;
            }

            foreach (Point p in ignite)
            {
                Gem g = Grid[p.X, p.Y];
                Grid[p.X, p.Y] = new Gem(GemType.Empty);
                if (g.IsFlame)
                    ProcessFlameEffect(p);
                else
                    ProcessLightningEffect(p);
            }

            if (count == 0)
                return;
            Score += (uint)(count * PointsPerGem * Math.Max(1, cascadeDepthThisMove) * ExternalComboMultiplier);
            OnScoreChanged?.Invoke(Score);
        }

        private static Point pick(List<Point> match, Point fallback, Point[] moved)
        {
            if (moved != null)
                foreach (Point p in moved)
                    if (match.Contains(p))
                        return p;
            return fallback;
        }

        private void swap(Point a, Point b)
        {
            Gem t = Grid[a.X, a.Y];
            Grid[a.X, a.Y] = Grid[b.X, b.Y];
            Grid[b.X, b.Y] = t;
        }

        private static bool inside(Point p) => p.X >= 0 && p.X < Size && p.Y >= 0 && p.Y < Size;

        private GemType randomType() => (GemType)GameBase.random.Next(BasicTypes);
    }
}
