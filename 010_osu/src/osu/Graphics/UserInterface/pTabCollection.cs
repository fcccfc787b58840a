/*
 * A row of tabs (pTab), each holding a tag; clicking one selects it, lights it and raises
 * OnTabChanged with the tab's tag as the sender. Tabs run left to right from the position, a new
 * row starting after tabsPerRow tabs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    internal class pTabCollection
    {
        private const int TAB_WIDTH = 80;
        private const int ROW_HEIGHT = 20;

        internal List<pTab> Tabs = new List<pTab>();
        internal pTab selectedTab;
        internal Color TabColour;

        private readonly SpriteManager spriteManager;
        private readonly int tabsPerRow;
        private readonly Vector2 position;
        private readonly float depth;
        private readonly bool flip;
        private readonly int spacing;
        private readonly bool skinnable;

        internal event EventHandler OnTabChanged;

        internal pTabCollection(SpriteManager spriteManager, int tabsPerRow, Vector2 position, float depth, bool flip, Color colour, int spacing = 0, bool skinnable = true)
        {
            this.spriteManager = spriteManager;
            this.tabsPerRow = Math.Max(1, tabsPerRow);
            this.position = position;
            this.depth = depth;
            this.flip = flip;
            this.spacing = spacing;
            this.skinnable = skinnable;
            TabColour = colour;
        }

        internal pTabCollection(SpriteManager spriteManager, int tabsPerRow, Vector2 position, float depth, bool flip)
            : this(spriteManager, tabsPerRow, position, depth, flip, Color.White)
        {
        }

        internal pTab SelectedTab => selectedTab;

        internal pTab Add(string name, object tag, bool selected = false)
        {
            int index = Tabs.Count;
            Vector2 tabPosition = position + new Vector2(index % tabsPerRow * (TAB_WIDTH + spacing), -(index / tabsPerRow) * ROW_HEIGHT);

            pTab tab = new pTab(name, tag, tabPosition, depth, flip, skinnable, new Transformation(TabColour, Color.White, 0, 100));
            tab.OnClick += delegate { select(tab, false); };
            Tabs.Add(tab);
            spriteManager.Add(tab.SpriteCollection);
            if (selected)
                select(tab, true);
            return tab;
        }

        /// <summary>
        /// Selects the tab holding the tag; silent selects without raising OnTabChanged.
        /// </summary>
        internal void SetSelected(object tag, bool silent = false)
        {
            pTab tab = Tabs.Find(t => Equals(t.Tag, tag));
            if (tab != null)
                select(tab, silent);
        }

        private void select(pTab tab, bool silent)
        {
            selectedTab = tab;

            foreach (pTab t in Tabs)
            {
                t.tabBackground.StartColour = t.tabBackground.CurrentColour = t == tab ? Color.White : TabColour;
                t.tabText.StartColour = t.tabText.CurrentColour = t == tab ? Color.Black : Color.White;
            }

            if (!silent)
                OnTabChanged?.Invoke(tab.Tag, EventArgs.Empty);
        }
    }
}
