// Stand-in for the XNA framework: the XNA 3.1 effect, vertex buffer and vertex stream members the player's
// combo fire calls. Plain, as there is no GPU: parameters keep their values, a vertex buffer keeps its data,
// and beginning an effect or drawing primitives binds and draws nothing.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ResourceUsage
    {
        None,
        WriteOnly
    }

    public enum VertexElementMethod
    {
        Default
    }

    public partial struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
            : this(offset, elementFormat, elementUsage, usageIndex)
        {
        }
    }

    public partial class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
            : this(0, elements)
        {
            GraphicsDevice = graphicsDevice;
        }
    }

    public class EffectParameter
    {
        public object Value { get; private set; }

        public void SetValue(float value) => Value = value;

        public void SetValue(Texture value) => Value = value;

        public void SetValue(object value) => Value = value;
    }

    public class EffectParameterCollection
    {
        private readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name] => parameters.TryGetValue(name, out EffectParameter p) ? p : parameters[name] = new EffectParameter();
    }

    public partial class EffectTechniqueCollection
    {
        private readonly Dictionary<string, EffectTechnique> techniques = new Dictionary<string, EffectTechnique>();

        public EffectTechnique this[string name] => techniques.TryGetValue(name, out EffectTechnique t) ? t : techniques[name] = new EffectTechnique(name, new EffectPass("P0"));
    }

    public partial class Effect
    {
        public EffectTechniqueCollection Techniques { get; } = new EffectTechniqueCollection();

        public EffectParameterCollection Parameters { get; } = new EffectParameterCollection();

        public void CommitChanges()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public partial class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public partial class VertexBuffer : GraphicsResource
    {
        private object data;

        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, ResourceUsage usage)
        {
            GraphicsDevice = graphicsDevice;
            SizeInBytes = sizeInBytes;
        }

        public int SizeInBytes { get; }

        public void SetData<T>(T[] data) where T : struct => this.data = data.Clone();
    }

    public class VertexStream
    {
        public VertexBuffer VertexBuffer { get; private set; }
        public int OffsetInBytes { get; private set; }
        public int VertexStride { get; private set; }

        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vertexBuffer;
            OffsetInBytes = offsetInBytes;
            VertexStride = vertexStride;
        }
    }

    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = { new VertexStream(), new VertexStream() };

        public VertexStream this[int index] => streams[index];
    }

    public partial class GraphicsDevice
    {
        public VertexDeclaration VertexDeclaration { get; set; }

        public VertexStreamCollection Vertices { get; } = new VertexStreamCollection();

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }
    }
}
