namespace osu.Graphics.UserInterface
{
    internal partial class pSliderBar
    {
        internal void SetValue(double value)
        {
            SetValue(value, false);
        }
    }
}
