// Stand-in for the Hexa.NET.ImGui binding: the calls of the editor's extension windows. Like the rest
// of the stand-in it draws nothing: no key or mouse button is down and no content region is left.
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public enum ImGuiKey
    {
        None = 0,
        Escape = 526,
        ModShift = 1 << 13,
    }

    public static partial class ImGui
    {
        public static void SeparatorText(string label)
        {
        }

        public static void Value(string prefix, int v)
        {
        }

        public static void Value(string prefix, float v, string floatFormat = null)
        {
        }

        public static bool IsKeyDown(ImGuiKey key) => false;

        public static bool IsMouseDown(ImGuiMouseButton button) => false;

        public static void BeginDisabled(bool disabled = true)
        {
        }

        public static void EndDisabled()
        {
        }

        public static Vector2 GetContentRegionAvail() => Vector2.Zero;
    }
}
