/*
 * One row of the song select list: a group heading (a letter or a name the list is sorted by) with its
 * difficulties as children, or one difficulty. Its sprites are the row's background, title and detail line.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.GameModes.Play;
using osu.GameplayElements.Scoring;
using osu.Graphics.Skinning;
using osu.Graphics.Sprites;
using osu_common;

namespace osu.GameplayElements.Beatmaps
{
    internal class BeatmapTreeItem
    {
        internal static Color colourRootActive = new Color(255, 175, 60, 200);
        internal static Color colourRootInactive = new Color(0, 100, 200, 200);
        internal static Color colourItem = new Color(235, 73, 153, 200);

        internal readonly Beatmap Beatmap;
        internal readonly BeatmapTreeItem Parent;
        internal readonly List<BeatmapTreeItem> Children = new List<BeatmapTreeItem>();
        internal readonly List<pSprite> SpriteCollection = new List<pSprite>();

        internal int Level;
        internal int groupNumber;
        internal bool newGroup;
        internal bool SingleItem;
        internal bool Hidden;
        internal bool SearchHidden;
        internal bool ChildrenHidden = true;
        internal Color UnselectedColour;

        internal BeatmapTreeItem(BeatmapTreeLevel level, int depth)
        {
            Level = depth;
            UnselectedColour = colourRootInactive;
            makeSprites(level.Name, level.Beatmaps.Count + " beatmaps");
        }

        internal BeatmapTreeItem(Beatmap beatmap, int depth, BeatmapTreeItem parent)
        {
            Beatmap = beatmap;
            Parent = parent;
            Level = 1;
            UnselectedColour = colourItem;
            parent?.Children.Add(this);
            makeSprites(beatmap.SortTitle, beatmap.Version);
        }

        private void makeSprites(string title, string detail)
        {
            pSprite background = new pSprite(SkinManager.Load(@"menu-button-background"), FieldTypes.Window, OriginTypes.CentreLeft,
                ClockTypes.Game, Vector2.Zero, 0.5F, true, UnselectedColour);
            SpriteCollection.Add(background);
            SpriteCollection.Add(new pText(title, 14, Vector2.Zero, Vector2.Zero, 0.51F, true, Color.White, false) { OriginType = OriginTypes.Custom, OriginPosition = new Vector2(-20, 18) });
            SpriteCollection.Add(new pText(detail, 11, Vector2.Zero, Vector2.Zero, 0.51F, true, Color.White, false) { OriginType = OriginTypes.Custom, OriginPosition = new Vector2(-20, -2) });
        }

        /// <summary>
        /// Shows the star rating a difficulty job worked out for the mode the map is played in and the current mods beside the difficulty's name.
        /// </summary>
        internal void RefreshStars()
        {
            if (Beatmap == null)
                return;

            Dictionary<Mods, double> ratings = Beatmap.ModsToDifficultyStars(Beatmap.AppropriateMode);
            if (ratings.TryGetValue(ModManager.ModStatus & ModManager.ModsApplicableForDifficulty, out double stars) && stars >= 0)
                ((pText)SpriteCollection[2]).Text = Beatmap.Version + " (" + stars.ToString("0.00", GameBase.nfi) + " stars)";
        }

        internal void Show()
        {
            Hidden = false;
            for (int i = 0; i < 3; i++)
                SpriteCollection[i].FadeIn(300);
        }

        internal void Hide(bool instant)
        {
            Hidden = true;
            foreach (pSprite p in SpriteCollection)
                p.FadeOut(instant ? 0 : 300);
        }

        internal void ShowChildren()
        {
            ChildrenHidden = false;
            foreach (BeatmapTreeItem child in Children)
                child.Show();
        }

        internal void HideChildren()
        {
            ChildrenHidden = true;
            foreach (BeatmapTreeItem child in Children)
                child.Hide(false);
        }
    }
}
