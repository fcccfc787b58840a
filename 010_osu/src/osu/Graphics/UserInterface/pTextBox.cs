/*
 * A one-line text field: a box showing the text, edited through its InputControl. A click on the
 * box gives it the keyboard focus (one box has it at a time) and a click elsewhere takes it away.
 * While focused it takes the keys KeyboardHandler reports: they edit the text, Enter commits it
 * (and goes on to the screen when nothing takes the commit) and Escape gives up the focus. An edit past LengthLimit (0 for none) is undone. Edits are
 * reported through OnChange, Enter through OnCommit and OnEnterPressed (whose handler tells whether it took the key).
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Sprites;
using osu.Input;
using osu.Input.Handlers;
using Keys = Microsoft.Xna.Framework.Input.Keys;

namespace osu.Graphics.UserInterface
{
    internal delegate void TextBoxDelegate(pTextBox sender, bool newText);

    internal partial class pTextBox
    {
        /// <summary>
        /// The box that has the keyboard focus, if one has.
        /// </summary>
        internal static pTextBox Focused;

        internal List<pSprite> SpriteCollection = new List<pSprite>();
        internal pText Box;
        internal TextInputControl InputControl = new TextInputControl();

        internal int LengthLimit;
        internal bool ReadOnly;

        internal event TextBoxDelegate OnChange;
        internal event TextBoxDelegate OnCommit;
        internal event TextBoxDelegate OnGotFocus;
        internal event Func<pTextBox, bool> OnEnterPressed;

        private bool enabled = true;
        private string lastText;

        internal pTextBox(string text, float textSize, Vector2 position, float length, float depth, bool border = true)
        {
            Box = new pText(text, textSize, position, new Vector2(length, textSize + 4), depth, true, Color.White, false)
            {
                BackgroundColour = new Color(0, 0, 0, 180),
                BorderColour = Color.White,
                BorderWidth = border ? 1 : 0,
                IsClickable = true
            };
            Box.OnClick += (sender, e) => Focus(false);
            SpriteCollection.Add(Box);

            InputControl.Text = lastText = text ?? string.Empty;
            InputControl.SelectionStart = InputControl.Text.Length;
            InputControl.OnNewText += TextInputControl_OnNewText;

            KeyboardHandler.OnKeyRepeat += onKey;
            MouseManager.OnClick += onMouseClick;
        }

        internal virtual string Text
        {
            get => InputControl.Text;
            set
            {
                InputControl.Text = lastText = value ?? string.Empty;
                Box.Text = InputControl.Text;
            }
        }

        internal bool HasFocus => Focused == this;

        internal bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                Box.IsClickable = value;
                Box.BorderColour = value ? Color.White : new Color(180, 180, 180);
                if (!value)
                    Blur();
            }
        }

        /// <summary>
        /// Takes the keyboard focus, with all the text selected when asked.
        /// </summary>
        internal void Focus(bool selectAll)
        {
            if (!enabled)
                return;

            bool gained = Focused != this;
            Focused?.Blur();
            Focused = this;

            InputControl.SelectionStart = selectAll ? 0 : InputControl.Text.Length;
            InputControl.SelectionLength = selectAll ? InputControl.Text.Length : 0;
            Box.BorderColour = BorderFocused;
            Box.BackgroundColour = BackgroundFocused;
            expand(true);

            if (gained)
                OnGotFocus?.Invoke(this, false);
        }

        internal void Blur()
        {
            if (Focused != this)
                return;

            Focused = null;
            Box.BorderColour = enabled ? Color.White : new Color(180, 180, 180);
            Box.BackgroundColour = BackgroundUnfocused;
            expand(false);
        }

        protected virtual void TextInputControl_OnNewText(object sender, EventArgs e)
        {
            if (ReadOnly || (LengthLimit != 0 && InputControl.Text.Length > LengthLimit))
            {
                InputControl.Text = lastText;
                InputControl.SelectionStart = lastText.Length;
                return;
            }

            killImeLine();
            lastText = InputControl.Text;
            Box.Text = lastText;
            InvokeOnChange(true);
        }

        protected void InvokeOnChange(bool newText)
        {
            OnChange?.Invoke(this, newText);
        }

        /// <summary>
        /// Drops the line an input method shows while a character is being composed; the text the
        /// box receives here comes whole, so there is none.
        /// </summary>
        protected void killImeLine()
        {
        }

        /// <summary>
        /// Whether the keys pressed now are this box's.
        /// </summary>
        protected virtual bool TakesKeys => HasFocus;

        private bool onKey(object sender, Keys key, bool first)
        {
            if (!TakesKeys || !enabled)
                return false;

            switch (key)
            {
                case Keys.Enter:
                    OnCommit?.Invoke(this, true);
                    return (OnEnterPressed?.Invoke(this) ?? false) || OnCommit != null;
                case Keys.Escape:
                    Blur();
                    return true;
            }

            return InputControl.HandleKey(key);
        }

        private void onMouseClick(object sender, EventArgs e)
        {
            if (HasFocus && !Box.Hovering)
                Blur();
        }

        internal virtual void Dispose()
        {
            Blur();
            KeyboardHandler.OnKeyRepeat -= onKey;
            MouseManager.OnClick -= onMouseClick;
        }
    }
}
