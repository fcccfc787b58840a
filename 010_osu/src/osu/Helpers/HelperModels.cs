/*
 * Provides axis-aligned boxes and circles with overlap tests between any pair, where the
 * circle-versus-box test hands off to the box, plus a monitor record whose Init sets its size
 * field.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace osu.Helpers
{
	internal struct BoundingBox2D
	{
		internal float Left;
		internal float Top;
		internal float Right;
		internal float Bottom;

		internal float Width => Right - Left;
		internal float Height => Bottom - Top;

		internal BoundingBox2D(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Builds the box outward from its centre, so Width and Height come out equal to size.
		/// </summary>
		internal BoundingBox2D(Vector2 center, Vector2 size)
		{
			float halfW = size.X / 2f;
			float halfH = size.Y / 2f;

			Left = center.X - halfW;
			Right = center.X + halfW;
			Top = center.Y - halfH;
			Bottom = center.Y + halfH;
		}

		internal bool Intersects(BoundingBox2D other)
		{
			// Touching edges count as overlap; this assumes Left <= Right and Top <= Bottom on
			// both boxes.
			return Left <= other.Right &&
			       Right >= other.Left &&
			       Top <= other.Bottom &&
			       Bottom >= other.Top;
		}

		internal bool Intersects(BoundingCircle circle)
		{
			// Clamps the centre into the box to find its nearest point; e.g. box 0..10, centre
			// (13,4), radius 3 gives (10,4), dx 3, and 9 <= 9 intersects.
			float closestX = Math.Max(Left, Math.Min(circle.Center.X, Right));
			float closestY = Math.Max(Top, Math.Min(circle.Center.Y, Bottom));

			float dx = circle.Center.X - closestX;
			float dy = circle.Center.Y - closestY;

			return (dx * dx + dy * dy) <= circle.Radius * circle.Radius;
		}
	}

	internal struct BoundingCircle
	{
		internal Vector2 Center;
		internal float Radius;

		internal BoundingCircle(Vector2 center, float radius)
		{
			Center = center;
			Radius = radius;
		}

		internal bool Intersects(BoundingCircle other)
		{
			float dx = Center.X - other.Center.X;
			float dy = Center.Y - other.Center.Y;
			float radiusSum = Radius + other.Radius;

			// Compares squared distances, avoiding a square root.
			return (dx * dx + dy * dy) <= radiusSum * radiusSum;
		}

		internal bool Intersects(BoundingBox2D box)
		{
			return box.Intersects(this);
		}
	}

	internal struct MonitorInfo
	{
		public int Size;
		public RectStruct Monitor;
		public RectStruct WorkArea;
		public uint Flags;

		public void Init()
		{
			Size = 40;
		}
	}
}
