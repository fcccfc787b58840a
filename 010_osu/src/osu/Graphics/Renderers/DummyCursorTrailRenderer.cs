/*
 * Implements the cursor trail renderer interface with empty members, so no trail is stored or
 * drawn.
 */
using Microsoft.Xna.Framework;

namespace osu.Graphics.Renderers
{
    public class DummyCursorTrailRenderer : ICursorTrailRenderer
    {
        /// <summary>
        /// Each offset passed in is discarded.
        /// </summary>
        public void Add(Vector2 offset)
        {
        }

        public void Update()
        {
        }

        public void Draw()
        {
        }

        public void Dispose()
        {
        }

        public DummyCursorTrailRenderer()
        {
        }
    }
}
