namespace osu.Graphics.UserInterface
{
    /// <summary>
    /// One option of a dropdown: the text it shows and the value it selects.
    /// </summary>
    internal class pDropdownItem
    {
        internal readonly string Text;
        internal readonly object Value;

        internal pDropdownItem(string text, object value)
        {
            Text = text;
            Value = value;
        }
    }
}
