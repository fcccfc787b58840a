/*
 * Adds a Z coordinate; Position3D reads and writes X, Y and Z together, but DrawInfo still uses
 * only X and Y.
 */
using System.Numerics;
using GeckoEngine.Extensions;
using GeckoEngine.Graphics.Rendering;

namespace GeckoEngine.Drawables;

public class Drawable3D : Drawable
{
    public float Z;

    public Vector3 Position3D
    {
        get => new Vector3(X, Y, Z);
        set
        {
            X = value.X;
            Y = value.Y;
            Z = value.Z;
        }
    }
}
