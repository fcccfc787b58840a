using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace osu.Graphics
{
    /// <summary>
    /// Direct3D effects compiled into the game's resources (only where Direct3D draws; this machine draws with OpenGL).
    /// </summary>
    internal static class dEffect
    {
        internal static Effect FromResource(GraphicsDevice device, string name)
        {
            if (!(mellerio.ResourceStore.ResourceManager.GetObject(name) is byte[]))
                throw new FileNotFoundException("No compiled effect in the resources.", name);

            return new Effect(device);
        }
    }
}
