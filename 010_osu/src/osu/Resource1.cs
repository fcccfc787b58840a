/*
 * The client's own embedded resources, read by name. None of its art ships with the sources, so no
 * resource set is embedded under this name, and content loaded from it is a placeholder.
 */
using System.Resources;

namespace osu
{
    internal static class Resource1
    {
        internal static readonly ResourceManager ResourceManager = new ResourceManager("osu.Resource1", typeof(Resource1).Assembly);
    }
}
