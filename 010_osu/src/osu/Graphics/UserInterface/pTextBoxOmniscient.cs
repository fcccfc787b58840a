/*
 * A text box that hears the keyboard without being clicked: whatever is typed while no other box
 * has the focus goes to it. While it is empty it shows its DefaultText, greyed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.UserInterface
{
    internal class pTextBoxOmniscient : pTextBox
    {
        private string defaultText = string.Empty;

        internal pTextBoxOmniscient(float textSize, Vector2 position, float length, bool border = true, float depth = 1)
            : base(string.Empty, textSize, position, length, depth, border)
        {
            OnChange += (sender, newText) => showDefault();
        }

        internal string DefaultText
        {
            get => defaultText;
            set
            {
                defaultText = value ?? string.Empty;
                showDefault();
            }
        }

        internal override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                showDefault();
            }
        }

        protected override bool TakesKeys => Focused == null || HasFocus;

        private void showDefault()
        {
            bool empty = InputControl.Text.Length == 0;
            Box.Text = empty ? defaultText : InputControl.Text;
            Box.TextColour = empty ? Color.Gray : Color.White;
        }
    }
}
