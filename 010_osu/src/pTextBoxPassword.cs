/*
 * A text box that keeps the typed string out of sight and shows one mask character per character
 * typed. Both the Text setter and the new-text handler keep the hidden string, the input control
 * and the masked display in step. Input over the length limit is rolled back to the last accepted
 * string and marked with a red border.
 */
using System;
using osu.Graphics.UserInterface;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

internal class pTextBoxPassword : pTextBox
{
    private const char PasswordMaskChar = '￭';
    private string realText = string.Empty;

    public pTextBoxPassword(int size, Vector2 pos, float length, float depth)
        : base(string.Empty, size, pos, length, depth)
    {
    }

    public pTextBoxPassword(string text, int size, Vector2 pos, float length, float depth)
        : base(string.Empty, size, pos, length, depth)
    {
        // The base is given an empty string and the setter runs afterwards, so the plain text
        // never reaches the display.
        Text = text;
    }

    internal override string Text
    {
        get
        {
            return realText;
        }
        set
        {
            // Null is stored as empty, so the Length used below never fails.
            realText = value ?? string.Empty;
            InputControl.Text = realText;
            // For example, "abc" is shown as three mask characters.
            Box.Text = new string(PasswordMaskChar, realText.Length);
            Box.refreshTexture();
        }
    }

    protected override void TextInputControl_OnNewText(object sender, EventArgs e)
    {
        if (ReadOnly)
            return;

        killImeLine();

        // A LengthLimit of zero means no limit. With a limit of 8, a ninth character is undone by
        // restoring the last accepted text.
        if (LengthLimit != 0 && InputControl.Text.Length > LengthLimit)
        {
            InputControl.Text = realText;
            Box.BorderColour = Color.Red;
            Box.TextChanged = true;
        }
        else
        {
            realText = InputControl.Text;
            Box.Text = new string(PasswordMaskChar, realText.Length);
            // Reset to white, or grey when disabled, which clears the red left by an earlier
            // rejected edit.
            Box.BorderColour = Enabled ? Color.White : new Color(180, 180, 180);

            InvokeOnChange(true);
        }
    }
}
