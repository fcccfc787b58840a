/*
 * The slider's path as the difficulty calculation asks for it: whether the last piece is drawn out to
 * the length the beatmap states, or the path ends where its control points do when that is shorter.
 */
namespace osu.GameplayElements.HitObjects
{
    public partial class Slider
    {
        private SliderPath path;

        internal SliderPath Path => path ?? (path = new SliderPath(this));

        internal sealed class SliderPath
        {
            private readonly Slider slider;

            internal bool ExtendedEnd = true;

            internal SliderPath(Slider slider)
            {
                this.slider = slider;
            }

            internal void calculateEndpoint()
            {
                double length = slider.sliderLength;
                // A length of 0 keeps the path as its control points draw it.
                slider.CalculatePath(0);
                if (ExtendedEnd || slider.sliderLength > length)
                    slider.CalculatePath(length);
            }
        }
    }
}
