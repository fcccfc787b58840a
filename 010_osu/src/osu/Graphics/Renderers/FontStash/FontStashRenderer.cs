/*
 * Adapts FontStashSharp drawing to the game's quad batch: FontStash calls Begin, then DrawQuad
 * once per glyph quad, then End. Each corner is converted to a TexturedVertex2d and queued. End
 * binds the texture from the most recent DrawQuad and draws the whole batch.
 */
using FontStashSharp.Interfaces;
using Zallevan.Engine.Graphics.Font.Renderers.FontStash;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using osu.Graphics.Batches;
using osu.Graphics.OpenGl;
using Color = Microsoft.Xna.Framework.Graphics.Color;
using VertexPositionColorTexture = FontStashSharp.Interfaces.VertexPositionColorTexture;

namespace osu.Graphics.Renderers.FontStash;

public class FontStashRenderer : IZallevanFontStashRenderer, IFontStashRenderer2
{
    public ITexture2DManager TextureManager { get; } = new FontStashTextureManager();

    private QuadBatch<TexturedVertex2d> batch;
    private pTexture texture;

    private static TexturedVertex2d fromFontStash(VertexPositionColorTexture fontStash) => new()
    {
        Position = new Vector2(fontStash.Position.X, fontStash.Position.Y),
        TexturePosition = new Vector2(fontStash.TextureCoordinate.X, fontStash.TextureCoordinate.Y),
        Colour = new Color(fontStash.Color.R, fontStash.Color.G, fontStash.Color.B, fontStash.Color.A)
    };

    public void DrawQuad(object texture,
        ref VertexPositionColorTexture topLeft,
        ref VertexPositionColorTexture topRight,
        ref VertexPositionColorTexture bottomLeft,
        ref VertexPositionColorTexture bottomRight)
    {
        // Only the last texture passed is kept, and End binds that one for every queued quad.
        this.texture = (pTexture)texture;

        // Four Adds per quad, going once around its edge starting from bottom-left.
        batch.Add(fromFontStash(bottomLeft));
        batch.Add(fromFontStash(bottomRight));
        batch.Add(fromFontStash(topRight));
        batch.Add(fromFontStash(topLeft));
    }

    public void Begin()
    {
        // Created on the first Begin, so calling DrawQuad before any Begin would hit a null batch.
        batch ??= new QuadBatch<TexturedVertex2d>(64, 512);

        batch.ResetCounters();
    }

    public void End()
    {
        texture?.TextureGl?.Bind();
        batch.Draw();
    }
}
