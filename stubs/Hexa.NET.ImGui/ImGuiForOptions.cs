// Stand-in for the Hexa.NET.ImGui binding: the calls of the options' tablet windows. Like the rest of
// the stand-in it draws nothing, and no value is edited or chosen.
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public enum ImGuiCond
    {
        None = 0,
        Always = 1 << 0,
        Once = 1 << 1,
        FirstUseEver = 1 << 2,
        Appearing = 1 << 3,
    }

    public static partial class ImGui
    {
        public static void SetNextWindowSize(Vector2 size, ImGuiCond cond = ImGuiCond.None)
        {
        }

        public static void NewLine()
        {
        }

        public static bool RadioButton(string label, ref int v, int vButton) => false;

        public static bool InputFloat(string label, ref float v) => false;

        public static bool SliderFloat(string label, ref float v, float vMin, float vMax, string format = null) => false;
    }
}
