/*
 * Carries five ratio values alongside an ordinary pSprite. The constructor forwards the usual
 * sprite arguments unchanged and stores the ratios exactly as given, with no clamping or checks.
 * UvSkewRatio is 0 unless the caller passes one, and nothing in this type reads the ratios back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace osu.Graphics.Sprites;

internal class pTrapezoidBand : pSprite
{
    internal float LeftCutRatio;
    internal float RightCutRatio;
    internal float LeftHeightRatio;
    internal float RightHeightRatio;
    internal float UvSkewRatio;

    internal pTrapezoidBand(pTexture texture, FieldTypes field, OriginTypes origin, ClockTypes clock,
        Vector2 startPosition, float depth, bool alwaysDraw, Color colour,
        float leftCutRatio, float rightCutRatio,
        float leftHeightRatio, float rightHeightRatio,
        float uvSkewRatio = 0f)
        : base(texture, field, origin, clock, startPosition, depth, alwaysDraw, colour)
    {
        LeftCutRatio = leftCutRatio;
        RightCutRatio = rightCutRatio;
        LeftHeightRatio = leftHeightRatio;
        RightHeightRatio = rightHeightRatio;
        UvSkewRatio = uvSkewRatio;
    }
}
