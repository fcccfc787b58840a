using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;

namespace osu.Graphics.UserInterface
{
    /// <summary>
    /// A box showing the selected option; clicking it lists the options below it, and clicking one
    /// selects it and raises OnSelect with the option's value as sender.
    /// </summary>
    internal class pDropdown
    {
        private const int width = 118;
        private const int rowHeight = 14;

        private readonly SpriteManager spriteManager;
        private readonly Vector2 position;
        private readonly pText mainBox;
        private readonly List<pText> options = new List<pText>();
        private bool expanded;

        internal event EventHandler OnSelect;
        internal object SelectedObject;

        internal pDropdown(SpriteManager spriteManager, string initialText, Vector2 position)
        {
            this.spriteManager = spriteManager;
            this.position = position;

            mainBox = new pText(initialText, 12, position, new Vector2(width, rowHeight), 0.96F, true, Color.White, false) { BackgroundColour = new Color(0, 0, 0, 200), IsClickable = true };
            mainBox.OnClick += delegate { setExpanded(!expanded); };
            spriteManager.Add(mainBox);
        }

        internal void AddOption(string text, object value)
        {
            pText option = new pText(text, 12, position + new Vector2(0, rowHeight * (options.Count + 1)), new Vector2(width, rowHeight), 0.97F, true, Color.White, false) { BackgroundColour = new Color(40, 40, 40, 230), Tag = value, CurrentAlpha = 0 };
            option.OnClick += delegate
            {
                if (!expanded)
                    return;
                SetSelected(value, false);
                setExpanded(false);
            };
            options.Add(option);
            spriteManager.Add(option);
        }

        internal bool SetSelected(object value, bool silent)
        {
            pText option = options.Find(o => Equals(o.Tag, value));
            if (option == null)
                return false;

            SelectedObject = value;
            mainBox.Text = option.Text;
            if (!silent)
                OnSelect?.Invoke(value, EventArgs.Empty);
            return true;
        }

        private void setExpanded(bool expand)
        {
            expanded = expand;
            foreach (pText option in options)
            {
                option.CurrentAlpha = expand ? 1 : 0;
                option.IsClickable = expand;
            }
        }
    }
}
