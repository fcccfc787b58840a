/*
 * Builds the song select list from the available beatmaps in the chosen order: a flat list, headed groups
 * by the first letter of the artist or title or by creator, or one of the two favourite lists. Difficulties
 * of one song folder form a group that song select opens together.
 */
using System;
using System.Collections.Generic;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.Beatmaps
{
    internal static class BeatmapTreeManager
    {
        internal static List<BeatmapTreeItem> MenuItems = new List<BeatmapTreeItem>();
        internal static List<pSprite> TreeSprites;
        internal static TreeSortMode CurrentSortMode = TreeSortMode.All;

        internal static int VisibleCount => MenuItems.FindAll(i => !i.Hidden).Count;

        /// <summary>
        /// Rebuilds MenuItems and TreeSprites. Beatmaps whose .osu file is gone are left out unless
        /// includeAbsent is set (song select for editing lists audio-only songs too).
        /// </summary>
        internal static void SortTree(TreeSortMode sort, bool includeAbsent)
        {
            if (sort == TreeSortMode.None || sort == TreeSortMode.Search) sort = TreeSortMode.All;
            CurrentSortMode = sort;

            List<Beatmap> maps = BeatmapManager.BeatmapAvailable.FindAll(b => includeAbsent || b.BeatmapPresent);
            if (sort == TreeSortMode.FavouritesA)
                maps = maps.FindAll(b => GameBase.FavouritesA.Contains(b.BeatmapChecksum));
            else if (sort == TreeSortMode.FavouritesB)
                maps = maps.FindAll(b => GameBase.FavouritesB.Contains(b.BeatmapChecksum));

            maps.Sort((a, b) =>
            {
                int c = string.Compare(groupName(sort, a), groupName(sort, b), StringComparison.OrdinalIgnoreCase);
                if (c == 0) c = string.Compare(a.SortTitle, b.SortTitle, StringComparison.OrdinalIgnoreCase);
                if (c == 0) c = string.Compare(a.ContainingFolder, b.ContainingFolder, StringComparison.Ordinal);
                return c != 0 ? c : string.Compare(a.Version, b.Version, StringComparison.OrdinalIgnoreCase);
            });

            BeatmapTreeLevel root = new BeatmapTreeLevel(sort.ToString(), null);
            foreach (Beatmap b in maps)
            {
                string name = groupName(sort, b);
                if (name == null)
                {
                    root.Beatmaps.Add(b);
                    continue;
                }

                BeatmapTreeLevel level = root.Children.Find(l => l.Name == name);
                if (level == null)
                    root.Children.Add(level = new BeatmapTreeLevel(name, root));
                level.Beatmaps.Add(b);
            }

            MenuItems = root.MakeMenuItems(null);

            int group = -1;
            string lastFolder = null;
            for (int i = 0; i < MenuItems.Count; i++)
            {
                BeatmapTreeItem item = MenuItems[i];
                if (item.Beatmap == null)
                {
                    lastFolder = null;
                    continue;
                }

                item.newGroup = item.Beatmap.ContainingFolder != lastFolder;
                if (item.newGroup) group++;
                item.groupNumber = group;
                lastFolder = item.Beatmap.ContainingFolder;
            }

            foreach (BeatmapTreeItem item in MenuItems)
                item.SingleItem = item.Beatmap != null && MenuItems.FindAll(m => m.Beatmap != null && m.groupNumber == item.groupNumber).Count == 1;

            TreeSprites = new List<pSprite>();
            foreach (BeatmapTreeItem item in MenuItems)
                TreeSprites.AddRange(item.SpriteCollection);
        }

        private static string groupName(TreeSortMode sort, Beatmap b)
        {
            switch (sort)
            {
                case TreeSortMode.Artist:
                    return initial(b.Artist);
                case TreeSortMode.Title:
                    return initial(b.Title);
                case TreeSortMode.Creator:
                    return b.Creator.Length > 0 ? b.Creator : "?";
                default:
                    return null;
            }
        }

        private static string initial(string s)
        {
            return s.Length > 0 && char.IsLetter(s[0]) ? char.ToUpperInvariant(s[0]).ToString() : "#";
        }
    }
}
