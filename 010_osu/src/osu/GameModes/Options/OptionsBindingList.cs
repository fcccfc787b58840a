/*
 * Builds a scrollable list of key bindings from BindingManager.BindingNames. Names that start with
 * an underscore become centred category headers, and all others become clickable rows that show
 * their current key. Clicking a row opens an OptionsBindKey dialog, whose callback stores the
 * pressed key through BindingManager.Set. When that dialog closes, the whole list is rebuilt so
 * the key labels show the new binding. Disable hides the list by zeroing its alpha, and the next
 * Draw makes it visible again.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Renderers;
using osu.Graphics.Sprites;
using osu.Graphics.UserInterface;
using osu.GameModes.Edit;
using osu.Helpers;
using osu.Input;
using Zallevan.Engine.Graphics.Font;

namespace osu.GameModes.Options
{
    public class OptionsBindingList
    {
        pScrollableArea pa = new pScrollableArea(new Rectangle(115, 240, 420, 200), Vector2.Zero, false);

        internal OptionsBindingList()
        {
            RefreshDisplay();            
        }

        internal void Disable() { pa.SpriteManager.Alpha = 0; }

        void RefreshDisplay()
        {
            // Clearing first keeps a rebuild after a dialog closes from stacking new rows on top
            // of the old ones.
            pa.ClearSprites();

            // Index 0 of BindingNames is skipped, and entry i is cast to Bindings i, so the names
            // must stay in enum order. Each row's y is (i-1)*17, so entry 1 sits at 0 and entry 3
            // at 34.
            int space = 1;

            for (; space < BindingManager.BindingNames.Length; space++)
            {
                string name = BindingManager.BindingNames[space];

                bool isCategory;
                // A leading underscore marks a category and is stripped before display. An empty
                // name throws here, because name[0] does not exist.
                if (isCategory = name[0] == '_')
                    name = name.Substring(1);

                pText t = new pText(name, isCategory ? 16 : 14, new Vector2(5, (space-1) * 17), new Vector2(402, 17), isCategory ? 0.97F : 0.98F, true, Color.White);
                pa.SpriteManager.Add(t);
                t.BackgroundColour = Color.Black;

                if (isCategory)
                {
                    t.TextColour = Color.YellowGreen;
                    t.TextAlignment = TextAlignment.Centre;
                }
                else
                {
                    t.BorderWidth = 2;
                    t.BorderColour = Color.LightGray;
                    t.IsClickable = true;
                    t.OnHover += delegate { t.BackgroundColour = Color.Gray; t.TextColour = Color.Black; t.refreshTexture(); };
                    t.OnHoverLost += delegate { t.BackgroundColour = Color.Black; t.TextColour = Color.White; t.refreshTexture(); };

                    // Copies are taken so that each click handler captures its own row's index and
                    // name. The shared loop variable would already equal BindingNames.Length by
                    // the time a row is clicked.
                    int bindingIndex = space;
                    string bindingName = name;

                    t.OnClick += (o, e) =>
                                     {
                                         OptionsBindKey k = new OptionsBindKey(delegate(object obj, EventArgs e2) { BindingManager.Set((Bindings)bindingIndex, (Keys)obj); 
                                         }, "Binding: "+ bindingName);
                                         // Rebuilding on close refreshes every key label,
                                         // including the one that was just changed.
                                         k.Closed += delegate(object obj, EventArgs e2) { RefreshDisplay(); };
                                         GameBase.ShowDialog(k);
                                     };

                    t.TextAlignment = TextAlignment.LeftFixed;

                    // The key label sits at x 305 inside the 402-wide row. It is offset 2 down so
                    // the 15-high box fits within the 17-high row.
                    pText keyText = new pText(BindingManager.NiceName((Bindings)space), 12, new Vector2(305, (space-1) * 17 + 2), new Vector2(100, 15), 1, true, Color.Gold);
                    keyText.BackgroundColour = new Color(0, 0, 0, 160);
                    keyText.BorderWidth = 2;
                    keyText.BorderColour = Color.LightGray;
                    keyText.TextAlignment = TextAlignment.Centre;
                    pa.SpriteManager.Add(keyText);
                }

            }

            // After the loop, space equals BindingNames.Length, so the content height is
            // (Length-1)*17. For example, 11 names give 170.
            pa.SetContentDimensions(new Vector2(510,(space - 1) * 17));
        }

        internal void Draw()
        {
            pa.SpriteManager.Alpha = 1;
            pa.Draw();
        }

        internal void Update()
        {
            pa.Update();
        }

        internal void Dispose()
        {
            pa.Dispose();
        }
    }
}
