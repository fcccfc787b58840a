/*
 * Keeps a popup list of menu items that it shows stacked vertically and hides again when the user
 * clicks. Show re-subscribes a global click handler and sets a flag so the click that opened the
 * menu is ignored. Only a later click hides the menu and raises OnBlur, after which the handler
 * unsubscribes itself.
 */
using System;
using System.Collections.Generic;
using osu.Graphics;
using osu.Graphics.Primitives;
using osu.Graphics.Sprites;
using osu.Input;
using osu_common.Helpers;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using osu.Input.Handlers;

namespace osu.Graphics.UserInterface
{
    public class pSpriteMenu
    {
        internal List<pSpriteMenuItem> Items;
        private SpriteManager m_sprite_manager;
        private bool m_visible;
        /// <summary>
        /// Set by Show so the first click handled after opening does not close the menu at once.
        /// </summary>
        private bool m_opening_click;
        internal bool Visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
                if (value) Show();
                else Hide();
            }
        }

        internal event EventHandler OnBlur;

        internal pSpriteMenu(SpriteManager sprite_manager)
            : this(sprite_manager, new List<pSpriteMenuItem>())
        {
        }

        internal pSpriteMenu(SpriteManager sprite_manager, List<pSpriteMenuItem> items)
        {
            Items = items;
            m_sprite_manager = sprite_manager;
            m_visible = false;
            MouseManager.OnClick += new System.EventHandler(MouseHandler_OnClick);
        }

        internal void Show()
        {
            m_visible = true;
            m_opening_click = true;
            // Removing before adding leaves one subscription even if the constructor's is still
            // attached, so a click never runs the handler twice.
            MouseManager.OnClick -= MouseHandler_OnClick;
            MouseManager.OnClick += MouseHandler_OnClick;
            int m_offset = 0;
            foreach (pSpriteMenuItem item in Items)
            {
                item.Show(m_offset);
                // Items sit 20 apart: three items get offsets 0, 20 and 40.
                m_offset += 20;
            }
        }

        internal void Hide()
        {
            m_visible = false;
            foreach (pSpriteMenuItem item in Items)
                item.Hide();
        }

        internal void ClearItems()
        {
            // Items are disposed before the list is emptied.
            foreach (pSpriteMenuItem item in Items) item.Dispose();
            Items.Clear();
        }

        private void MouseHandler_OnClick(object sender, EventArgs e)
        {
            if (Visible)
            {
                if (!m_opening_click)
                {
                    Hide();
                    if (OnBlur != null)
                        OnBlur.Invoke(this, EventArgs.Empty);
                }
            }

            m_opening_click = false;
            // While hidden the handler detaches itself from the static event until Show attaches
            // it again.
            if (!Visible)
                MouseManager.OnClick -= MouseHandler_OnClick;

        }
    }
}
