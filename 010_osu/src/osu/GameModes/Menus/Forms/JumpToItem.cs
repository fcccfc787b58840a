/*
 * Builds one row of the jump-to song list: a title text and a clickable background box, both
 * placed by row index. The box is almost invisible until the pointer hovers over it, and a click
 * selects the row's beatmap in the parent JumpTo.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.GameplayElements.Beatmaps;
using osu.Graphics;
using osu.Graphics.Sprites;
using System.Windows.Forms;

namespace osu.GameModes.Menus.Forms
{
    sealed class JumpToItem
    {
        internal pText mapText;
        internal pBox colourBackground;
        internal Beatmap map;
        JumpTo set;

        internal JumpToItem(JumpTo parent, Beatmap thisMap, int index) 
        {
            set = parent;
            map = thisMap;

            // Rows are 30 units tall and the text sits 5 below the row top, so index 2 puts the
            // box at y 60 and the text at y 65.
            mapText = new pText(map.SortTitleAuto, 20, new Vector2(0, index * 30 + 5), 2, true, Color.White);

            colourBackground = new pBox(new Vector2(0,index*30),new Vector2(640*GameBase.WindowManager.WidthWidescreenRatio-30,30),1,new Color(50,50,50)) { 
                Alpha = 0.01f, Additive = true, HandleInput=true, ClickRequiresConfirmation = true};

            colourBackground.OnHover += colourBackground_OnHover;
            colourBackground.OnHoverLost += colourBackground_OnHoverLost;
            colourBackground.OnClick += colourBackground_OnClick;
        }

        void colourBackground_OnHover(object sender, EventArgs e)
        {
            colourBackground.FadeTo(0.6f, 100);
        }

        void colourBackground_OnHoverLost(object sender, EventArgs e)
        {
            colourBackground.FadeTo(0.001f,20);
        }

        void colourBackground_OnClick(object sender, EventArgs e)
        {
            // If the current selection is in the same folder as this map, the click marks the song
            // as confirmed. Every click then selects this map and tells the parent to refresh.
            if (set.SelectedMap != null && set.SelectedMap.ContainingFolder == map.ContainingFolder)
                set.SongConfirmed = true;
            set.SelectedMap = map;
            set.UpdateSelected(true,false);
        }
    }
}
