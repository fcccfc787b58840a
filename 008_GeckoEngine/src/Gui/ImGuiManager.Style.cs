/*
 * The style part of the ImGuiManager: the engine's colours, with every size scaled by the GUI scale
 * (2 on mobile hosts).
 */
using Hexa.NET.ImGui;

namespace GeckoEngine.Gui;

public partial class ImGuiManager
{
    private void LoadStyle()
    {
        _style = ImGui.GetStyle();
        ImGuiColorManager.ApplyColors(_style.Colors);
        _style.ScaleAllSizes(_scale);
    }
}
