// Stand-in for the XNA 3.1 library (Microsoft.Xna.Framework.Graphics): the Direct3D 9 members that the HUD's
// circular progress meter, the background blur renderer and the rounded rectangle helper name on their Direct3D
// path. Only OpenGL runs on this machine, so they keep the state set on them and draw nothing.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend
    {
        InverseSourceAlpha,
        SourceAlpha,
        One
    }

    public enum DepthFormat
    {
        Depth24Stencil8
    }

    public enum MultiSampleType
    {
        None
    }

    public enum SpriteBlendMode
    {
        AlphaBlend,
        None,
        Additive
    }

    public enum SpriteSortMode
    {
        Deferred
    }

    public enum SaveStateMode
    {
        SaveState
    }

    public partial class RenderState
    {
        public Blend DestinationBlend { get; set; } = Blend.InverseSourceAlpha;
        public bool SeparateAlphaBlendEnabled { get; set; }
        public bool AlphaTestEnable { get; set; }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
        {
            GraphicsDevice = graphicsDevice;
        }
    }

    public partial class RenderTarget2D
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format, MultiSampleType multiSampleType, int multiSampleQuality)
            : this(graphicsDevice, width, height, numberLevels, format)
        {
        }
    }

    public partial class GraphicsDevice
    {
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public Texture[] Textures { get; } = new Texture[16];
        public Texture[] VertexTextures { get; } = new Texture[4];

        public Texture GetRenderTarget(int renderTargetIndex) =>
            renderTargetIndex < _renderTargets.Length ? _renderTargets[renderTargetIndex].RenderTarget : null;
    }

    public partial class SpriteBatch
    {
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
        }

        public void End()
        {
        }
    }
}
