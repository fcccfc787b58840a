// Stand-in for the Hexa.NET.ImGui binding: the padding of the options' hardware information window.
// Like the rest of the stand-in it draws nothing.
namespace Hexa.NET.ImGui
{
    public static partial class ImGui
    {
        public static void Spacing()
        {
        }
    }
}
