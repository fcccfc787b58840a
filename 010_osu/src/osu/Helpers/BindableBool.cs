namespace osu.Helpers
{
    public class BindableBool : Bindable<bool>
    {
        public BindableBool(bool value)
            : base(value)
        {
        }

        public static implicit operator BindableBool(bool value) => new BindableBool(value);
    }
}
