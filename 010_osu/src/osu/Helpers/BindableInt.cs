namespace osu.Helpers
{
    public class BindableInt : Bindable<int>
    {
        public BindableInt(int value)
            : base(value)
        {
        }

        public static implicit operator BindableInt(int value) => new BindableInt(value);
    }
}
