namespace osu.Helpers
{
    public class BindableDouble : Bindable<double>
    {
        public BindableDouble(double value)
            : base(value)
        {
        }

        public static implicit operator BindableDouble(double value) => new BindableDouble(value);
    }
}
