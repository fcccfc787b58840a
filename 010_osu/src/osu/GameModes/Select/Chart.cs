/*
 * One chart of the charts screen, read from a reply line of the web host's chart list:
 * id|name|the account's rank in it|set id:passed(0/1),... Its row sits in its own sprite manager.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.GameModes.Select
{
    internal sealed class Chart
    {
        internal readonly int Id;
        internal readonly string Name;
        internal readonly int Rank;
        internal readonly List<ChartBeatmap> Beatmaps = new List<ChartBeatmap>();
        internal readonly SpriteManager spriteManager = new SpriteManager(true);
        internal bool Visible;

        internal Chart(string[] fields)
        {
            Id = int.Parse(fields[0]);
            Name = fields[1];
            Rank = int.Parse(fields[2]);
            foreach (string map in fields[3].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] m = map.Split(':');
                Beatmaps.Add(new ChartBeatmap { beatmapset_id = int.Parse(m[0]), passed = m[1] == "1" });
            }

            spriteManager.Add(new pText(Name, 20, new Vector2(14, 4), 1, true, Color.White));
            spriteManager.Add(new pText(Rank > 0 ? "#" + Rank : "unranked", 16, new Vector2(14, 30), 1, true, new Color(254, 220, 97)));
            spriteManager.Add(new pText(Beatmaps.FindAll(b => b.passed).Count + " of " + Beatmaps.Count + " maps passed", 14, new Vector2(14, 54), 1, true, Color.LightGray));
        }

        internal bool Search(string text) => Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    internal enum MapSource
    {
        Top_Freshest
    }

    internal static class MapSourceExtensions
    {
        /// <summary>
        /// The chart category's name as the header shows it.
        /// </summary>
        internal static string ToChartString(this MapSource source) => source.ToString().Substring(source.ToString().IndexOf('_') + 1).ToLowerInvariant();
    }
}
