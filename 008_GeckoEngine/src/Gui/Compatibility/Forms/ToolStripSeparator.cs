/*
 * A strip item whose Layout draws an ImGui separator.
 */
using Hexa.NET.ImGui;

namespace GeckoEngine.Gui.Compatibility.Forms;

public class ToolStripSeparator : StripItem
{
    public override void Layout()
    {
        ImGui.Separator();
    }
}
