namespace osu.Helpers
{
    /// <summary>
    /// A string setting; Length and Split read through to the current value.
    /// </summary>
    public class BindableString : Bindable<string>
    {
        public BindableString(string value)
            : base(value)
        {
        }

        public int Length => Value.Length;

        public string[] Split(params char[] separator) => Value.Split(separator);

        public static implicit operator BindableString(string value) => new BindableString(value);
    }
}
