// Stand-in for the XNA framework: effects. Plain, as there is no GPU: a BasicEffect keeps its matrices,
// texture and switches, and applying a pass binds nothing.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public partial class EffectPass
    {
        public EffectPass(string name) => Name = name;

        public string Name { get; }

        public void Apply()
        {
        }
    }

    public class EffectPassCollection : IEnumerable<EffectPass>
    {
        private readonly List<EffectPass> _passes;

        public EffectPassCollection(params EffectPass[] passes) => _passes = new List<EffectPass>(passes);

        public EffectPass this[int index] => _passes[index];
        public int Count => _passes.Count;

        public IEnumerator<EffectPass> GetEnumerator() => _passes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class EffectTechnique
    {
        public EffectTechnique(string name, params EffectPass[] passes)
        {
            Name = name;
            Passes = new EffectPassCollection(passes);
        }

        public string Name { get; }
        public EffectPassCollection Passes { get; }
    }

    public partial class Effect : GraphicsResource
    {
        public Effect(GraphicsDevice graphicsDevice)
        {
            GraphicsDevice = graphicsDevice;
            CurrentTechnique = new EffectTechnique("Default", new EffectPass("P0"));
        }

        public EffectTechnique CurrentTechnique { get; set; }
    }

    public partial class BasicEffect : Effect
    {
        public BasicEffect(GraphicsDevice device) : base(device)
        {
        }

        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
        public Texture2D Texture { get; set; }
        public bool TextureEnabled { get; set; }
        public bool VertexColorEnabled { get; set; }
        public Vector3 DiffuseColor { get; set; } = Vector3.One;
        public float Alpha { get; set; } = 1f;
    }
}
