/*
 * One tween of a sprite: from a start value to an end value between Time1 and Time2 (on the
 * sprite's clock), shaped by an easing. Type says which of the sprite's values it changes; a
 * looping transformation repeats every (Time2 - Time1 + LoopDelay) milliseconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    public partial class Transformation
    {
        internal TransformationType Type;
        internal EasingTypes Easing;
        internal int Time1;
        internal int Time2;

        /// <summary>
        /// Scale, or the coordinate of a MovementX/MovementY.
        /// </summary>
        internal float StartFloat;
        internal float EndFloat;

        internal float StartAlpha;
        internal float EndAlpha;

        internal float StartRotation;
        internal float EndRotation;

        /// <summary>
        /// Position of a Movement, or the scale of a VectorScale.
        /// </summary>
        internal Vector2 StartVector;
        internal Vector2 EndVector;

        internal Color StartColour;
        internal Color EndColour;

        internal bool Loop;
        internal int LoopDelay;

        internal int TagNumeric;
        internal bool IsLoopStatic;

        internal Transformation()
        {
        }

        internal Transformation(Vector2 startPosition, Vector2 endPosition, int time1, int time2, EasingTypes easing = EasingTypes.None)
            : this(TransformationType.Movement, startPosition, endPosition, time1, time2, easing)
        {
        }

        internal Transformation(Color startColour, Color endColour, int time1, int time2, EasingTypes easing = EasingTypes.None)
        {
            Type = TransformationType.Colour;
            StartColour = startColour;
            EndColour = endColour;
            Time1 = time1;
            Time2 = time2;
            Easing = easing;
        }

        internal Transformation(TransformationType type, float start, float end, int time1, int time2, EasingTypes easing = EasingTypes.None)
        {
            Type = type;
            StartFloat = StartAlpha = StartRotation = start;
            EndFloat = EndAlpha = EndRotation = end;
            Time1 = time1;
            Time2 = time2;
            Easing = easing;
        }

        internal Transformation(TransformationType type, Vector2 start, Vector2 end, int time1, int time2, EasingTypes easing = EasingTypes.None)
        {
            Type = type;
            StartVector = start;
            EndVector = end;
            Time1 = time1;
            Time2 = time2;
            Easing = easing;
        }

        internal Vector2 StartPosition
        {
            get => StartVector;
            set => StartVector = value;
        }

        internal Vector2 EndPosition
        {
            get => EndVector;
            set => EndVector = value;
        }

        internal float StartScale
        {
            get => StartFloat;
            set => StartFloat = value;
        }

        internal float EndScale
        {
            get => EndFloat;
            set => EndFloat = value;
        }

        internal int NumericalTag
        {
            get => TagNumeric;
            set => TagNumeric = value;
        }

        internal int Duration => Time2 - Time1;

        internal Transformation Clone()
        {
            return (Transformation)MemberwiseClone();
        }

        /// <summary>
        /// The same tween run backwards over the same time span.
        /// </summary>
        internal Transformation CloneReverse()
        {
            Transformation t = Clone();
            t.StartFloat = EndFloat;
            t.EndFloat = StartFloat;
            t.StartAlpha = EndAlpha;
            t.EndAlpha = StartAlpha;
            t.StartRotation = EndRotation;
            t.EndRotation = StartRotation;
            t.StartVector = EndVector;
            t.EndVector = StartVector;
            t.StartColour = EndColour;
            t.EndColour = StartColour;
            return t;
        }

        /// <summary>
        /// How far the tween is at the given time, eased: 0 up to Time1, 1 from Time2 on.
        /// </summary>
        internal float Progress(int time)
        {
            if (time <= Time1)
                return 0;
            if (time >= Time2)
                return 1;
            return (float)ApplyEasing(Easing, (double)(time - Time1) / (Time2 - Time1));
        }

        internal float CurrentFloat(float progress) => StartFloat + (EndFloat - StartFloat) * progress;

        internal float CurrentAlpha(float progress) => StartAlpha + (EndAlpha - StartAlpha) * progress;

        internal float CurrentRotation(float progress) => StartRotation + (EndRotation - StartRotation) * progress;

        internal Vector2 CurrentVector(float progress) => StartVector + (EndVector - StartVector) * progress;

        internal Color CurrentColour(float progress)
        {
            return new Color(lerp(StartColour.R, EndColour.R, progress), lerp(StartColour.G, EndColour.G, progress),
                lerp(StartColour.B, EndColour.B, progress), lerp(StartColour.A, EndColour.A, progress));
        }

        private static byte lerp(byte start, byte end, float progress)
        {
            return (byte)Math.Round(start + (end - start) * progress);
        }

        /// <summary>
        /// Maps linear progress t (0 to 1) through the easing; every easing gives 0 at 0 and 1 at 1.
        /// </summary>
        internal static double ApplyEasing(EasingTypes easing, double t)
        {
            switch (easing)
            {
                case EasingTypes.In:
                    return t * t;
                case EasingTypes.Out:
                    return t * (2 - t);
                case EasingTypes.InOutCubic:
                    return t < 0.5 ? 4 * t * t * t : 1 + 4 * (t - 1) * (t - 1) * (t - 1);
                case EasingTypes.InExpo:
                    return t == 0 ? 0 : Math.Pow(2, 10 * (t - 1));
                case EasingTypes.OutCirc:
                    return Math.Sqrt(1 - (t - 1) * (t - 1));
                case EasingTypes.OutElastic:
                    return elastic(t, 1);
                case EasingTypes.OutElasticHalf:
                    return elastic(t, 0.5);
                case EasingTypes.OutElasticQuarter:
                    return elastic(t, 0.25);
                default:
                    return t;
            }
        }

        /// <summary>
        /// A decaying spring that overshoots 1 and settles on it; a smaller speed swings fewer times.
        /// </summary>
        private static double elastic(double t, double speed)
        {
            if (t >= 1)
                return 1;
            return Math.Pow(2, -10 * t) * Math.Sin((speed * t - 0.075) * (2 * Math.PI) / 0.3) + 1;
        }
    }
}
