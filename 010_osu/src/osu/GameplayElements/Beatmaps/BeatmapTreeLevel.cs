/*
 * Builds a tree of named levels holding child levels and beatmaps, and flattens it depth-first
 * into menu items: each child level's item is followed by that child's own items, then this
 * level's beatmaps come last.
 */
using System.Collections.Generic;
namespace osu.GameplayElements.Beatmaps
{
    public class BeatmapTreeLevel
    {
        internal int Level;
        internal string Name;
        internal List<BeatmapTreeLevel> Children;
        internal BeatmapTreeLevel Parent;
        internal List<Beatmap> Beatmaps;
        internal BeatmapTreeLevel(string name, BeatmapTreeLevel parent) :
            this(name, parent, new List<Beatmap>())
        { }
        internal BeatmapTreeLevel(string name, BeatmapTreeLevel parent, List<Beatmap> beatmaps)
        {
            Name = name;
            Children = new List<BeatmapTreeLevel>();
            Beatmaps = beatmaps;
            Parent = parent;
            // Level counts ancestors by walking Parent links, so a root gets 0 and a grandchild 2;
            // it is set only here.
            BeatmapTreeLevel btl = this;
            while (btl.Parent != null)
            {
                Level++;
                btl = btl.Parent;
            }
        }
        internal List<BeatmapTreeItem> MakeMenuItems(BeatmapTreeItem parent)
        {
            List<BeatmapTreeItem> items = new List<BeatmapTreeItem>();
            foreach (BeatmapTreeLevel btl in Children)
            {
                BeatmapTreeItem item = new BeatmapTreeItem(btl, this.Level);
                items.Add(item);
                items.AddRange(btl.MakeMenuItems(item));
            }
            foreach (Beatmap b in Beatmaps)
            {
                // Beatmap items are linked to the item passed in, while child-level items get only
                // this level's depth.
                items.Add(new BeatmapTreeItem(b, this.Level, parent));
            }
            return items;
        }
    }
}
