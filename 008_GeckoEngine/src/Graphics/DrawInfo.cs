/*
 * Holds a 2D affine matrix, identity by default, onto which position, origin, rotation and scale
 * are composed.
 */
using System.Numerics;

namespace GeckoEngine.Graphics;

public struct DrawInfo
{
    public Matrix3x2 Matrix;

    public DrawInfo()
    {
        Matrix = Matrix3x2.Identity;
    }

    public DrawInfo(Matrix3x2 matrix)
    {
        Matrix = matrix;
    }

    public void ApplyTransforms(Vector2 position, Vector2 origin, float rotation, Vector2 scale)
    {
        // Row-vector order applies the left factor first: shift by -origin, scale, rotate in
        // degrees, then move to position; so the origin point lands on position before the
        // existing matrix applies.
        Matrix = Matrix3x2.CreateTranslation(-origin) *
                             Matrix3x2.CreateScale(scale) *
                             Matrix3x2.CreateRotation(float.DegreesToRadians(rotation)) *
                             Matrix3x2.CreateTranslation(position) *
                             Matrix;
    }
}
