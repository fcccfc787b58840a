/*
 * Namespaces the client imports that hold no engine type yet. Another assembly sees a namespace
 * only through a type in it, so each holds one internal marker.
 */
namespace GeckoEngine.Gui.Enums
{
    internal static class NamespaceMarker;
}

namespace GeckoEngine.Logging.Backends
{
    internal static class NamespaceMarker;
}

namespace GeckoEngine.Networking.Connectors
{
    internal static class NamespaceMarker;
}
