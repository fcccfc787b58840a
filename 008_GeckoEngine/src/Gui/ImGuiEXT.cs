/*
 * Adds small ImGui helpers: a gray hint line, a double-click test on the last item, and a checkbox
 * that shows and edits a three-valued CheckState through a ref parameter.
 */
using Hexa.NET.ImGui;
using GeckoEngine.Gui.Compatibility.Forms;
using GeckoEngine.Helpers;

namespace GeckoEngine.Gui;

public static class ImGuiEXT
{
    public static void HintText(string text)
    {
        // The pushed color covers both Text calls and must be popped before returning, or every
        // later widget stays gray. SameLine(0, 0) joins the prefix and the text with no gap.
        ImGui.PushStyleColor(ImGuiCol.Text, ColourHelper.ToVec4(System.Drawing.Color.LightGray));
        ImGui.Text("Hint: ");
        ImGui.SameLine(0, 0);
        ImGui.Text(text);
        ImGui.PopStyleColor();
    }

    public static bool IsItemDoubleClicked(ImGuiMouseButton button = ImGuiMouseButton.Left)
    {
        return ImGui.IsItemHovered() && ImGui.IsMouseDoubleClicked(button);
    }
    
    /// <summary>
    /// Indeterminate is drawn with the mixed-value mark. Its temporary bool starts false, so a
    /// click always produces Checked. Otherwise the state maps to a bool and is written back only
    /// when pressed. The return value is whether the checkbox was clicked this frame.
    /// </summary>
    public static bool CheckboxTri(string label, ref CheckState state)
{
    bool pressed;

    switch (state)
    {
        case CheckState.Indeterminate:
            {
                ImGui.PushItemFlag(ImGuiItemFlags.MixedValue, true);

                bool v = false;

                pressed = ImGui.Checkbox(label, ref v);
                if (pressed)
                    state = CheckState.Checked;

                ImGui.PopItemFlag();
                break;
            }

        default:
            {
                bool v = state == CheckState.Checked;

                pressed = ImGui.Checkbox(label, ref v);
                if (pressed)
                    state = v ? CheckState.Checked : CheckState.Unchecked;
               
                break;
            }
    }

    return pressed;
}
}
