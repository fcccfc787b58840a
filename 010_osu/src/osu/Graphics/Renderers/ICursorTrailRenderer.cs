/*
 * Cursor trail contract: add points, update, draw and dispose.
 */
using System;
using Microsoft.Xna.Framework;

namespace osu.Graphics.Renderers
{
    public interface ICursorTrailRenderer : IDisposable
    {
        void Add(Vector2 offset);
        void Update();
        void Draw();
    }
}
