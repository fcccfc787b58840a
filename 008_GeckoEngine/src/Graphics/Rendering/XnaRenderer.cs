/*
 * Draws each item as one unit quad on the XNA device, scaled to the requested size and then moved
 * by the caller's 2D transform. A BasicEffect holds a pixel-space orthographic projection, which
 * is rebuilt from the preferred back-buffer size whenever the window's client size changes. Each
 * draw rewrites the colour of the shared vertices, sets the texture and world matrix, applies the
 * first pass and issues two indexed triangles. LoadTexture wraps an image in an XnaTexture for use
 * in those draws.
 */
using GeckoEngine.Graphics.Textures;
using GeckoEngine.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetVips;
using System;
using System.Numerics;
using Color = System.Drawing.Color;
using Vector2 = System.Numerics.Vector2;

namespace GeckoEngine.Graphics.Rendering;

public class XnaRenderer : IRenderer, IDisposable
{
	private readonly BasicEffect _effect;
	private readonly GeckoGame _game;
	private readonly GraphicsDeviceManager _graphics;

	// Represents a quad we can render.
	private readonly VertexPositionColorTexture[] _quadVert =
	[
		new(new(0f,0f,0f), Microsoft.Xna.Framework.Graphics.Color.White, new(0,0)), // TL
		new(new(1f,0f,0f), Microsoft.Xna.Framework.Graphics.Color.White, new(1,0)), // TR
		new(new(0f,1f,0f), Microsoft.Xna.Framework.Graphics.Color.White, new(0,1)), // BL
		new(new(1f,1f,0f), Microsoft.Xna.Framework.Graphics.Color.White, new(1,1)), // BR
	];

	/// <summary>
	/// The triangles TL-TR-BL and BL-TR-BR share the TR-BL diagonal and together cover the whole
	/// unit square.
	/// </summary>
	private readonly short[] _quadIndices = [0, 1, 2, 2, 1, 3];

	public XnaRenderer(GeckoGame game, GraphicsDeviceManager manager)
	{
		_game = game;
		_graphics = manager;

		_effect = new(manager.GraphicsDevice)
		{
			TextureEnabled = true,
			VertexColorEnabled = true,
			View = Microsoft.Xna.Framework.Matrix.Identity
		};

		_game.Window.ClientSizeChanged += OnResize;
		// Calling it directly once gives the effect a valid projection before any resize event
		// arrives.
		OnResize(null, EventArgs.Empty);
	}

	private void OnResize(object? sender, EventArgs e)
	{
		// yeah, try to get the actual fullscreen size, I dont know what value we return on fullscreen though
		int width = _graphics.PreferredBackBufferWidth;
		int height = _graphics.PreferredBackBufferHeight;
		
		// With top 0 and bottom equal to height, the origin sits at the top-left and Y grows
		// downward, so for 800x600 the point (800,600) lands on the bottom-right corner of the
		// viewport.
		_effect.Projection = Microsoft.Xna.Framework.Matrix.CreateOrthographicOffCenter(0, width, height, 0, -1, 1);
	}

	public void DrawTexture(Textures.Texture texture, DrawInfo info, Color color, Vector2 size, float depth)
	{
		XnaTexture? xt = texture as XnaTexture;

		if (xt is null)
			throw new InvalidOperationException("Must use XNA texture with XNA renderer");

		// Scaling happens before the caller's transform, so size (32,16) first stretches corner
		// (1,1) to (32,16), and only then are rotation and translation from info applied.
		Microsoft.Xna.Framework.Matrix matrix = Microsoft.Xna.Framework.Matrix.CreateScale(size.X, size.Y, 1) * ConvertMatrix(info.Matrix);

		// Set the color. Maybe this should be per-overload.
		Microsoft.Xna.Framework.Graphics.Color c = ColourHelper.Convert(color);
		for (int i = 0; i < _quadVert.Length; i++)
		{
			// The vertex array is shared across calls, so the colour from the previous draw stays
			// in place until this loop overwrites it.
			_quadVert[i].Color = c;
		}

		_effect.Texture = xt;
		_effect.World = matrix;

		_effect.CurrentTechnique.Passes[0].Apply();

		// Render a quad.
		_effect.GraphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, _quadVert, 0, 4, _quadIndices, 0, 2);

	}

	public void DrawUntextured(DrawInfo info, Color color, Vector2 size, float depth)
	{
		// Untextured draws reuse the textured path with a white pixel, so the vertex colour alone
		// decides the output.
		DrawTexture(_game.WhitePixel, info, color, size, depth);
	}

	public Textures.Texture LoadTexture(Image image)
	{
		// Manually ensure textures can never be rendered above 16k, which is the maximum texture size in XNA.
		int width = Math.Min(16384, image.Width);
		int height = Math.Min(16384, image.Height);

		Texture2D texture = new(_graphics.GraphicsDevice, width, height, false, SurfaceFormat.Color);
		texture.SetData(image);
		return new XnaTexture(texture);
	}

	private static Microsoft.Xna.Framework.Matrix ConvertMatrix(System.Numerics.Matrix3x2 m)
	{
		// The 2x3 affine matrix goes into XNA's row-vector 4x4 layout: the 2x2 scale and rotation
		// sit top-left, translation M31/M32 sits in the fourth row, and Z passes through
		// unchanged.
		return new Microsoft.Xna.Framework.Matrix(
			m.M11, m.M12, 0, 0,
			m.M21, m.M22, 0, 0,
			0, 0, 1, 0,
			m.M31, m.M32, 0, 1
		);
	}

	public void Dispose()
	{
		_effect.Dispose();

		// Unsubscribing drops the window's reference to this renderer's handler.
		_game.Window.ClientSizeChanged -= OnResize;
		GC.SuppressFinalize(this);
	}
}
