// Stand-in for the Hexa.NET.ImGui binding: the calls of the in-game ImGui test scene. Like the rest of
// the stand-in it draws nothing: no popup opens, no item is chosen or edited and no image is shown.
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public static partial class ImGui
    {
        public static void ShowDemoWindow()
        {
        }

        public static bool ColorEdit3(string label, ref Vector3 col) => false;

        public static bool TreeNode(string label) => TreeNodeEx(label);

        public static bool BeginCombo(string label, string previewValue) => false;

        public static bool Selectable(string label, bool selected = false) => false;

        public static void SetItemDefaultFocus()
        {
        }

        public static void EndCombo()
        {
        }

        public static void SetTooltip(string text)
        {
        }

        public static void Image(nint userTextureId, Vector2 imageSize)
        {
        }
    }
}
