using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using osu.GameModes.Play.Rulesets.Bejeweled;
using osu.GameModes.Play.Rulesets.GaldaRexWorld;
using Xunit;

namespace RetroGecko.Tests.Client.Minigames;

[Collection("Client statics")]
public class MinigameTests
{
    /// <summary>
    /// A board with no match on it: neighbours in a row differ by one kind, in a column by two.
    /// </summary>
    private static BejeweledGameBoard board()
    {
        BejeweledGameBoard.BasicTypes = 5;
        var b = new BejeweledGameBoard(new BejeweledStatsTracker(BejeweledGameMode.Classic));
        for (int x = 0; x < 8; x++)
            for (int y = 0; y < 8; y++)
                b.Grid[x, y] = new Gem((GemType)((x + 2 * y) % 5));
        b.Score = 0;
        return b;
    }

    [Fact]
    public void A_swap_that_makes_a_match_clears_it_scores_and_refills()
    {
        var b = board();
        b.Grid[0, 0] = new Gem(GemType.Heart);
        b.Grid[1, 0] = new Gem(GemType.Heart);
        b.Grid[2, 1] = new Gem(GemType.Heart);
        List<BejeweledGameBoard.GemDrop> drops = null;
        b.OnBoardRefilled += d => drops = d;

        Assert.True(b.TrySwap(new Point(2, 0), new Point(2, 1)));

        Assert.Equal(30u, b.Score);
        Assert.Equal(1, b.cascadeDepthThisMove);
        for (int x = 0; x < 3; x++)
            Assert.Contains(drops, d => d.Column == x && d.ToRow == 0 && d.FromRow < 0);
        foreach (Gem g in b.Grid)
            Assert.False(g.IsEmpty());
    }

    [Fact]
    public void A_swap_that_makes_no_match_is_undone()
    {
        var b = board();
        GemType a = b.Grid[4, 4].Type, c = b.Grid[5, 4].Type;

        Assert.False(b.TrySwap(new Point(4, 4), new Point(5, 4)));

        Assert.Equal(a, b.Grid[4, 4].Type);
        Assert.Equal(c, b.Grid[5, 4].Type);
        Assert.Equal(0u, b.Score);
    }

    [Fact]
    public void Four_in_a_line_leave_a_flame_gem_where_the_gem_was_moved()
    {
        var b = board();
        for (int x = 0; x < 3; x++)
            b.Grid[x, 0] = new Gem(GemType.Heart);
        b.Grid[3, 1] = new Gem(GemType.Heart);

        Assert.True(b.TrySwap(new Point(3, 1), new Point(3, 0)));

        Assert.True(b.Grid[3, 0].IsFlame);
        Assert.Equal(GemType.Heart, b.Grid[3, 0].Type);
    }

    /// <summary>
    /// The model viewer's OBJ loader: a quad face is fanned into two triangles; indices may count back from the end.
    /// </summary>
    [Fact]
    public void An_obj_quad_loads_as_two_triangles_with_its_texture_coordinates_and_normals()
    {
        string path = Path.GetTempFileName();
        try
        {
            File.WriteAllText(path, "# quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvt 0 0\nvt 1 1\nvn 0 0 1\nf 1/1/1 2/1/1 -2/2/-1 -1/2/1\n");

            SimpleObjModel model = SimpleObjModel.Load(path);

            Assert.Equal(6, model.Vertices.Length);
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 0), new Vector3(1, 1, 0), new Vector3(0, 1, 0) },
                System.Array.ConvertAll(model.Vertices, v => v.Position));
            Assert.Equal(new Vector2(1, 1), model.Vertices[2].TexCoord);
            Assert.All(model.Vertices, v => Assert.Equal(new Vector3(0, 0, 1), v.Normal));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
