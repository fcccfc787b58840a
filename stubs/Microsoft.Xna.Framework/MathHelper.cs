// Stand-in for the XNA framework: MathHelper, float helpers and constants.
using System;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float TwoPi = (float)(Math.PI * 2);

        public static float Lerp(float value1, float value2, float amount) => value1 + (value2 - value1) * amount;

        public static float Clamp(float value, float min, float max) => value > max ? max : value < min ? min : value;

        public static float RadiansToDegrees(float radians) => radians * (180f / Pi);
    }
}
