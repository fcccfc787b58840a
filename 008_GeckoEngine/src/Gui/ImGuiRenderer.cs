/*
 * Runs ImGui's frames for the ImGuiManager: BeforeLayout gives ImGui the back buffer size and the
 * frame time and starts a frame, AfterLayout ends it into draw data, and Draw sends each command
 * list of that data to the graphics device as one indexed triangle list in screen space.
 */
using Hexa.NET.ImGui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GeckoEngine.Gui;

public sealed class ImGuiRenderer : IDisposable
{
    private readonly GraphicsDevice _graphicsDevice;
    private readonly BasicEffect _effect;
    private readonly ImGuiContextPtr _context;
    private readonly Dictionary<IntPtr, (object Texture, bool Owned)> _boundTextures = new();
    private int _nextTextureId = 1;

    public ImGuiRenderer(Game game)
    {
        _graphicsDevice = game.GraphicsDevice;

        _context = ImGui.CreateContext();
        ImGui.SetCurrentContext(_context);

        _effect = new BasicEffect(_graphicsDevice)
        {
            VertexColorEnabled = true,
            View = Matrix.Identity
        };
    }

    public void BeforeLayout(GameTime gameTime)
    {
        var io = ImGui.GetIO();
        var presentation = _graphicsDevice.PresentationParameters;

        io.DisplaySize = new System.Numerics.Vector2(presentation.BackBufferWidth, presentation.BackBufferHeight);
        io.DeltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

        ImGui.NewFrame();
    }

    public ImDrawDataPtr AfterLayout()
    {
        ImGui.Render();
        return ImGui.GetDrawData();
    }

    public void Draw(ImDrawDataPtr drawData)
    {
        _effect.Projection = Matrix.CreateOrthographicOffCenter(0, drawData.DisplaySize.X, drawData.DisplaySize.Y, 0, -1, 1);
        _graphicsDevice.BlendState = BlendState.NonPremultiplied;

        for (int n = 0; n < drawData.CmdListsCount; n++)
        {
            ImDrawListPtr list = drawData.CmdLists[n];
            short[] indices = Array.ConvertAll(list.IdxBuffer, i => (short)i);

            _effect.CurrentTechnique.Passes[0].Apply();
            _graphicsDevice.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, list.VtxBuffer, 0, list.VtxBuffer.Length,
                indices, 0, indices.Length / 3, DrawVertDeclaration.Declaration);
        }
    }

    /// <summary>
    ///     Gives a texture of the running back-end an id for ImGui's Image calls, until UnbindTexture;
    ///     an owned texture is disposed when it is unbound.
    /// </summary>
    public IntPtr BindDirectXTexture(Texture2D texture) => bindTexture(texture, false);

    public IntPtr BindOpenGLTexture(IDisposable texture, bool ownsTexture) => bindTexture(texture, ownsTexture);

    public IntPtr BindDirectX11Texture(IDisposable texture, bool ownsTexture) => bindTexture(texture, ownsTexture);

    public void UnbindTexture(IntPtr textureId)
    {
        if (_boundTextures.TryGetValue(textureId, out var bound) && _boundTextures.Remove(textureId) && bound.Owned)
            (bound.Texture as IDisposable)?.Dispose();
    }

    private IntPtr bindTexture(object texture, bool owned)
    {
        var id = new IntPtr(_nextTextureId++);
        _boundTextures.Add(id, (texture, owned));
        return id;
    }

    public void Dispose()
    {
        _effect.Dispose();
        ImGui.DestroyContext(_context);
    }
}
