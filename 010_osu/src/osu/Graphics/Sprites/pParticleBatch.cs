/*
 * A sprite that stores particle count, radius and gravity together with an optional vertex buffer.
 * It records its clock time when created. Update compares the elapsed clock time against Duration
 * so that forced drawing ends once the batch has lived long enough. Dispose releases the vertex
 * buffer when the sprite is torn down.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Renderers;
using OpenTK.Graphics.ES11;
using osu.Graphics.Primitives;
using Fields = osu.Graphics.Sprites.FieldTypes;
using Origins = osu.Graphics.Sprites.OriginTypes;
using Clocks = osu.Graphics.Sprites.ClockTypes;

namespace osu.Graphics.Sprites
{
    sealed class pParticleBatch : pSprite
    {
        private readonly int amountParticles;
        private readonly float radius;
        private readonly float gravity;

        internal float Easing;

        internal int Duration = 1200;
        private readonly int startTime;
        private int maxTime;
        private VertexBuffer vertexBuffer;

        internal pParticleBatch(int amountParticles, float radius, float gravity, pTexture texture, Fields fieldType, Origins origin, Clocks clock, Vector2 startPosition,
            float drawDepth, bool alwaysDraw, Color colour)
            : base(texture, fieldType, origin, clock, startPosition, drawDepth, alwaysDraw, colour)
        {
            this.amountParticles = amountParticles;
            this.radius = radius;
            this.gravity = gravity;
            // This start time is the reference point for the Duration check in Update.
            startTime = getClockTime();
        }

        internal override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            // The buffer is nulled after disposal so that a second Dispose call skips it.
            if (isDisposing && vertexBuffer != null)
            {
                vertexBuffer.Dispose();
                vertexBuffer = null;
            }
        }

        public override UpdateResult Update()
        {
            // For example, with startTime 5000 and Duration 1200, AlwaysDraw is cleared once the
            // clock passes 6200. After that the base Update decides visibility as usual.
            if (getClockTime() - startTime > Duration)
                AlwaysDraw = false;
            return base.Update();
        }
    }
}
