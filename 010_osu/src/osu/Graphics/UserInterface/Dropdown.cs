/*
 * Dropdown behaviour: a style choice, a contract for selectable option lists and an orientation
 * enum. An IDropdown holds options that pair display text with a value object. It reports the
 * chosen value through SelectedObject and raises events on selection, opening and closing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    public enum DropdownStyle
    {
        Disabled, Classic, Stable, StableLazerTransitional,
        ClassicPreferred, StablePreferred, StableLazerTransitionalPreferred
    }

    interface IDropdown
    {
        event EventHandler OnSelect;
        event EventHandler OnDropdownOpened;
        event EventHandler OnDropdownClosed;

        object SelectedObject { get; }
        Vector2 Position { get; set; }
        Color HighlightColour { get; set; }
        string FontFace { get; set; }
        IEnumerable<pText> OptionsSprites { get; }
        pText2014 spriteMainBox { get; }
        IList<pSprite> SpriteCollection { get; }
        bool Enabled { get; set; }

        /// <summary>
        /// The background colour is optional, and leaving it out passes null.
        /// </summary>
        void AddOption(string text, object value, Color? background = null);
        void AddOption(string text, object value, int tagNumeric, Color? background = null);
        bool SetSelected(object tag, bool silent);
        void RemoveAllOptions();
        void Dispose();
    }

    enum Orientation { Horizontal, Vertical }
}
