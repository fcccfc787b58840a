// Stand-in for the Hexa.NET.ImGui binding: the calls of the editor's screen recorder window. Like the
// rest of the stand-in it draws nothing: no key is pressed, no field is edited and no button is pressed.
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public static partial class ImGui
    {
        public static bool IsKeyPressed(ImGuiKey key) => false;

        public static void AlignTextToFramePadding()
        {
        }

        public static void TextColored(Vector4 col, string text)
        {
        }

        public static void SetNextItemWidth(float itemWidth)
        {
        }

        public static bool InputText(string label, ref string buf, uint bufSize) => false;

        public static bool InputInt(string label, ref int v) => false;

        public static bool Button(string label, Vector2 size) => false;
    }
}
