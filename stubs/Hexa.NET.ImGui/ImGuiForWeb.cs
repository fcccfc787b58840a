// Stand-in for the Hexa.NET.ImGui binding: the child region and wrapped text of the benchmark leaderboard's
// hardware window. Like the rest of the stand-in it draws nothing.
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public enum ImGuiChildFlags
    {
        None = 0,
    }

    public static partial class ImGui
    {
        public static bool BeginChild(string strId, Vector2 size, ImGuiChildFlags childFlags, ImGuiWindowFlags windowFlags) => true;

        public static void EndChild()
        {
        }

        public static void TextWrapped(string text)
        {
        }
    }
}
