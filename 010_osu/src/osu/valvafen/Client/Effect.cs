/*
 * Holds public, mutable settings for one particle burst with defaults. The velocity and despawn
 * setters also clear their matching range flags when given a fixed value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics;
using osu.Graphics.Skinning;
using osu.GameModes.Play;

namespace osu.valvafen.Client
{
	public class Effect
	{
		public int type = -1;
		public int maxSprites = 300;

		public int onScreen;
		public bool useBass;
		public bool bounce;

		public Color color = Color.White;
		public pTexture _texture = GameBase.WhitePixel;
		public string texture
		{
			// This is write-only: assigning a name loads that texture from any skin source into
			// _texture, so read _texture instead.
			set => _texture = TextureManager.Load(value, SkinSource.All, null);
		}

		public Vector4 rotationR = new Vector4(-2.0f, 2.0f, -2.0f, 2.0f);
		public Vector2 rotation = new Vector2(0.0f, 0.0f);
		public bool rotationRange = true;

		public float startSize = 10;
		public float endSize   = 1;

		public bool gravity = true;
		public float speed = 1.0f;
		public float weight = 60f;

		private Vector2 _velocity = new Vector2(0.0f, 0f);
		public Vector2 velocity
		{
			get => _velocity;
			set
			{
				// An explicit velocity clears velocityRange, and nothing here sets it back to
				// true.
				velocityRange = false;
				_velocity = value;
			}
		}

		public bool velocityRange = true;
		public Vector4 vRange = new Vector4(-10f,10f,-10f,10f);

		private Vector2 _despawn = new Vector2(300f,1300f);
		public Vector2 despawn
		{
			get => _despawn;
			set
			{
				// Only an equal pair such as (500, 500) clears despawnRange. An unequal pair
				// leaves the flag as it was.
				if (value.X == value.Y) despawnRange = false;

				_despawn = value;
			}
		}

		public bool despawnRange = true;

		public int sE = 1, fE = 1, rE = 1;
	}
}
