namespace osu.Graphics.Sprites
{
    public partial class pSprite
    {
        /// <summary>
        /// Tweens the scale from the current one to the given one.
        /// </summary>
        internal void ScaleTo(float target, int duration, EasingTypes easing = EasingTypes.None)
        {
            int now = getClockTime();
            Transformations.RemoveAll(t => (t.Type & TransformationType.Scale) > 0);
            if (duration <= 0)
            {
                CurrentScale = target;
                return;
            }

            Transformations.Add(new Transformation(TransformationType.Scale, CurrentScale, target, now, now + duration, easing));
        }
    }
}
