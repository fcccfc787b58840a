/*
 * A sprite that shows its textures one after another, FrameDelay milliseconds each, on its clock;
 * from the moment it is made or its animation is reset.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics.Sprites
{
    public partial class pAnimation : pSprite
    {
        internal pTexture[] TextureArray;
        internal double FrameDelay;
        internal bool RunAnimation = true;
        internal LoopTypes LoopType = LoopTypes.LoopForever;

        private int animationStart;
        private int currentFrame;

        internal pAnimation(pTexture[] textures, FieldTypes field, OriginTypes origin, ClockTypes clock, Vector2 startPosition, float depth, bool alwaysDraw, Color colour, object tag = null)
            : base(textures != null && textures.Length > 0 ? textures[0] : null, field, origin, clock, startPosition, depth, alwaysDraw, colour, tag)
        {
            TextureArray = textures;
            animationStart = getClockTime();
            FrameDelay = textures != null && textures.Length > 0 ? 1000.0 / textures.Length : 0;
        }

        internal int TextureCount => TextureArray?.Length ?? 0;

        internal void SetFrameDelay(float delay)
        {
            FrameDelay = delay;
        }

        internal void ResetAnimation()
        {
            animationStart = getClockTime();
            currentFrame = -1;
        }

        public override UpdateResult Update()
        {
            if (RunAnimation && TextureCount > 1 && FrameDelay > 0)
            {
                int frame = (int)((getClockTime() - animationStart) / FrameDelay);
                if (frame < 0)
                    frame = 0;
                frame = LoopType == LoopTypes.LoopOnce ? System.Math.Min(frame, TextureCount - 1) : frame % TextureCount;

                if (frame != currentFrame)
                {
                    currentFrame = frame;
                    Texture = TextureArray[frame];
                }
            }

            return base.Update();
        }
    }
}
