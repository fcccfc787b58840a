// Stand-in for the XNA framework: BoundingBox, an axis-aligned box between two corners.
using System;

namespace Microsoft.Xna.Framework
{
    [Serializable]
    public struct BoundingBox : IEquatable<BoundingBox>
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        public bool Equals(BoundingBox other) => Min == other.Min && Max == other.Max;
        public override bool Equals(object obj) => obj is BoundingBox other && Equals(other);
        public override int GetHashCode() => Min.GetHashCode() ^ (Max.GetHashCode() * 397);
    }
}
