/*
 * Holds pixel data until it can be uploaded into an OpenGL ES texture, then draws textured quads
 * from it. SetPixelData stores the pending array, target rectangle, mip level and format under a
 * lock on the instance. UploadPixels, reached through TryBind and GetTextureId, creates or resizes
 * the GL texture when needed and writes the data. It then drops the pending array. DrawQuad binds
 * the texture and emits four vertices into a caller-supplied sink or the shared batch, which
 * InitializeSharedBatch must create first. ReleaseTexture queues texture deletion through GameHost
 * rather than deleting immediately.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.ES20;
using osu.Graphics.OpenGl;

internal sealed partial class GlTexture : TextureBase
{
	/// <summary>
	/// Only the logical size is stored; no GL texture exists until pixel data is set and uploaded.
	/// </summary>
	public GlTexture(int widthP, int heightP)
	{
		Width = widthP;
		Height = heightP;
	}

	static GlTexture()
	{
		// Shared scratch buffer that starts empty and is only ever replaced by a larger one in
		// UploadPixels.
		abcb = new byte[0];
	}

	public override int Height
	{
		get
		{
			return abbq;
		}
		set
		{
			abbq = value;
		}
	}

	public override int Width
	{
		get
		{
			return abbr;
		}
		set
		{
			abbr = value;
		}
	}

	public override bool HasTexture()
	{
		// Pending pixels count as having a texture, so this can be true before any GL object
		// exists.
		return abbv > 0 || abbz != null;
	}

	public override int GetTextureId()
	{
		if (abbz != null)
		{
			// Pending pixels are uploaded first so the returned id reflects them; with nothing
			// ever uploaded the result is 0.
			UploadPixels();
		}
		return abbv;
	}

	public static void InitializeSharedBatch()
	{
		// DrawQuad falls back to this batch when no sink is passed, so this must run before such
		// calls.
		abca = new VertexBatch<TexturedVertex2d>(1, 100);
	}

	protected override void Dispose(bool isDisposing)
	{
		base.Dispose(isDisposing);
		ReleaseTexture();
	}

	private void ReleaseTexture()
	{
		lock (this)
		{
			if (abbz != null)
			{
				TextureBase.xok(abbz);
			}
			abbz = null;
		}

		// The id is copied so the deferred delegate still deletes this texture after abbv is reset
		// to 0 below.
		int textureGl = abbv;
		if (textureGl <= 0)
		{
			return;
		}
		// When the host is already disposed nothing is queued and abbv keeps its value.
		if (GameHost.prq().IsDisposed)
		{
			return;
		}

		// Deletion runs later through GameHost.ppv, and any exception inside it is swallowed.
		GameHost.ppv.__n47731b535a3fc19d26901acb(new DeferredAction(delegate
		{
			try
			{
				GameHost.pnu.abeq(TextureTask.TextureUnload);
				OpenTK.Graphics.ES20.GL.DeleteTextures(1, new int[1]
				{
					textureGl
				});
			}
			catch
			{
			}
		}), true);
		abbv = 0;
	}

	private static void Rotate(ref Vector2 vectorP, float sin, float cos)
	{
		// X is saved because it is overwritten before Y is computed; e.g. (1,0) with sin 1, cos 0
		// becomes (0,1).
		var x = vectorP.X;
		vectorP.X = (vectorP.X * cos) - (vectorP.Y * sin);
		vectorP.Y = (x * sin) + (vectorP.Y * cos);
	}

	public override void DrawQuad(Vector2 positionP, Vector2 originP, Color colorP, Vector2 scaleP, float angleP, Rectangle? sourceRectangleP, IVertexSink<TexturedVertex2d> optionalVertexBatch = null)
	{
		if (!TryBind())
		{
			return;
		}
		// A null source rectangle means the whole logical texture.
		Rectangle rectangle = (!sourceRectangleP.HasValue) ? new Rectangle(0, 0, Width, Height) : sourceRectangleP.Value;
		float height = (float)rectangle.Height * System.Math.Abs(scaleP.Y);
		float width = (float)rectangle.Width * System.Math.Abs(scaleP.X);
		// The origin is given in source pixels and scaled to drawn size, e.g. origin (16,16) on a
		// 32x32 source at scale 2 becomes (32,32).
		Vector2 origin = new Vector2(originP.X * width / (float)rectangle.Width, originP.Y * height / (float)rectangle.Height);

		var topLeft = new Vector2(0f, 0f);
		var topRight = new Vector2(width, 0f);
		var bottomLeft = new Vector2(0f, height);
		var bottomRight = new Vector2(width, height);
		
		// Shifting by the origin first makes rotation pivot about it before the quad is moved to
		// positionP.
		topLeft -= origin;
		topRight -= origin;
		bottomLeft -= origin;
		bottomRight -= origin;

		if (angleP != 0f)
		{
			var sin = (float)System.Math.Sin((double)angleP);
			var cos = (float)System.Math.Cos((double)angleP);
			Rotate(ref topLeft, sin, cos);
			Rotate(ref topRight, sin, cos);
			Rotate(ref bottomLeft, sin, cos);
			Rotate(ref bottomRight, sin, cos);
		}

		topLeft += positionP;
		topRight += positionP;
		bottomLeft += positionP;
		bottomRight += positionP;

		// Source coordinates are divided by the storage size abbp/abbo from UploadPixels, e.g.
		// width 100 with abbp 128 gives 0.78125.
		var rectangleF = new osu.Graphics.Primitives.RectangleF((float)rectangle.X / (float)abbp, (float)rectangle.Y / (float)abbo, (float)rectangle.Width / (float)abbp, (float)rectangle.Height / (float)abbo);
		// Sizes above used absolute scale, so a negative scale is applied here by starting the
		// coordinate at the opposite edge and negating its extent.
		if (scaleP.Y < 0f)
		{
			rectangleF.Y = rectangleF.ajwg();
			rectangleF.Height = 0f - rectangleF.Height;
		}
		if (scaleP.X < 0f)
		{
			rectangleF.X = rectangleF.ajwf();
			rectangleF.Width = 0f - rectangleF.Width;
		}

		var aVertexBatch = optionalVertexBatch;
		if (aVertexBatch == null)
		{
			aVertexBatch = abca;
		}
		
		// Vertices go out in the order bottom-left, bottom-right, top-right, top-left, all with
		// the same colour.
		aVertexBatch.qpr(new TexturedVertex2d
		{
			Position = bottomLeft,
			TexturePosition = new Vector2(rectangleF.ajwd(), rectangleF.ajwg()),
			Colour = colorP
		});

		aVertexBatch.qpr(new TexturedVertex2d
		{
			Position = bottomRight,
			TexturePosition = new Vector2(rectangleF.ajwf(), rectangleF.ajwg()),
			Colour = colorP
		});

		aVertexBatch.qpr(new TexturedVertex2d
		{
			Position = topRight,
			TexturePosition = new Vector2(rectangleF.ajwf(), rectangleF.ajwe()),
			Colour = colorP
		});

		aVertexBatch.qpr(new TexturedVertex2d
		{
			Position = topLeft,
			TexturePosition = new Vector2(rectangleF.ajwd(), rectangleF.ajwe()),
			Colour = colorP
		});
	}

	private void ApplyWrapMode()
	{
		// Recording xnz in abbu lets TryBind skip this unless the wrap mode changed; it affects
		// whichever texture is currently bound.
		abbu = xnz;
		OpenTK.Graphics.ES20.GL.TexParameter(TextureTarget.Texture2D, OpenTK.Graphics.ES20.TextureParameterName.TextureWrapS, (int)abbu);
		OpenTK.Graphics.ES20.GL.TexParameter(TextureTarget.Texture2D, OpenTK.Graphics.ES20.TextureParameterName.TextureWrapT, (int)abbu);
	}

	public void SetPixelData(byte[] dataP, Rectangle textureRectangleP, int levelP, OpenTK.Graphics.ES20.PixelFormat pixelFormatP)
	{
		lock (this)
		{
			// A previous pending array that was never uploaded is handed to xok before being
			// replaced.
			if (abbz != null)
			{
				TextureBase.xok(abbz);
			}
			abbx = pixelFormatP;
			abbw = levelP;
			abby = textureRectangleP;
			abbz = dataP;
			xny = false;
			xof();
		}
	}

	public override void SetPixelData(byte[] dataP, int levelP = 0, OpenTK.Graphics.ES20.PixelFormat pixelFormatP = OpenTK.Graphics.ES20.PixelFormat.Rgba)
	{
		SetPixelData(dataP, new Rectangle(0, 0, abbr, abbq), levelP, pixelFormatP);
	}

	/// <summary>
	/// Binding fails when there is no GL texture or xny is set.
	/// </summary>
	public override bool TryBind()
	{
		UploadPixels();
		if (abbv <= 0)
		{
			return false;
		}
		if (xny)
		{
			return false;
		}
		TextureBinder.afyi(abbv);

		if (abbu != xnz)
		{
			ApplyWrapMode();
		}
		return true;
	}

	public override bool UploadPixels()
	{
		if ((bool)RenderSettings.ihq)
		{
			return false;
		}
		// These early returns leave the pending data queued for a later call.
		if (xoa)
		{
			return false;
		}
		IntPtr intPtr;
		lock (this)
		{
			if (abbz == null)
			{
				return false;
			}
			GCHandle? gCHandle;
			// An empty array uploads a null pointer, which only allocates storage.
			if (abbz.Length == 0)
			{
				gCHandle = null;
				intPtr = IntPtr.Zero;
			}
			else
			{
				gCHandle = GCHandle.Alloc(abbz, GCHandleType.Pinned);
				intPtr = gCHandle.Value.AddrOfPinnedObject();
			}
			try
			{
				// Levels above 0 return false, but the finally block still discards the pending
				// data.
				if (abbw > 0)
				{
					return false;
				}
				// A texture is created or reallocated when none exists or the logical size exceeds
				// the size last allocated (abbs/abbt).
				if (abbv <= 0 || abbs < abbr || abbt < abbq)
				{
					GameHost.pnu.abeq(TextureTask.TextureGen);
					abbs = abbr;
					abbt = abbq;
					abbp = TextureBase.xoe(abbr);
					abbo = TextureBase.xoe(abbq);
					if (abbv <= 0)
					{
						int[] array = new int[1];
						OpenTK.Graphics.ES20.GL.GenTextures(1, array);
						abbv = array[0];
						TextureBinder.afyi(abbv);
						OpenTK.Graphics.ES20.GL.TexParameter(TextureTarget.Texture2D, OpenTK.Graphics.ES20.TextureParameterName.TextureMinFilter, 9729);
						OpenTK.Graphics.ES20.GL.TexParameter(TextureTarget.Texture2D, OpenTK.Graphics.ES20.TextureParameterName.TextureMagFilter, 9729);
						ApplyWrapMode();
					}
					else
					{
						TextureBinder.afyi(abbv);
					}
					if (abbp == abby.Width && abbo == abby.Height || intPtr == IntPtr.Zero)
					{
						OpenTK.Graphics.ES20.GL.TexImage2D(TextureTarget2d.Texture2D, abbw, TextureComponentCount.Rgba, abbp, abbo, 0, abbx, PixelType.UnsignedByte, intPtr);
					}
					else
					{
						// The scratch buffer is never written, so it stays zeroed; e.g. 128x64
						// storage needs 32768 bytes before the sub-image is copied in.
						if (abcb.Length < abbp * abbo * 4)
						{
							abcb = new byte[abbp * abbo * 4];
						}
						var gCHandle2 = GCHandle.Alloc(abcb, GCHandleType.Pinned);
						OpenTK.Graphics.ES20.GL.TexImage2D(TextureTarget2d.Texture2D, abbw, TextureComponentCount.Rgba, abbp, abbo, 0, abbx, PixelType.UnsignedByte, gCHandle2.AddrOfPinnedObject());
						gCHandle2.Free();
						OpenTK.Graphics.ES20.GL.TexSubImage2D(TextureTarget2d.Texture2D, abbw, abby.X, abby.Y, abby.Width, abby.Height, abbx, PixelType.UnsignedByte, intPtr);
					}
				}
				else if (intPtr != IntPtr.Zero)
				{
					GameHost.pnu.abeq(TextureTask.TextureUpload);
					TextureBinder.afyi(abbv);
					OpenTK.Graphics.ES20.GL.TexSubImage2D(TextureTarget2d.Texture2D, abbw, abby.X, abby.Y, abby.Width, abby.Height, abbx, PixelType.UnsignedByte, intPtr);
				}
				return true;
			}
			finally
			{
				// On every path out of the lock, including early returns, the pin is freed and the
				// pending array cleared.
				if (gCHandle.HasValue)
				{
					gCHandle.Value.Free();
				}
				if (abbz != null)
				{
					TextureBase.xok(abbz);
				}
				abbz = null;
			}
		}
	}
}
