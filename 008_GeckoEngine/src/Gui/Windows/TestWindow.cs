/*
 * A minimal window that shows one fixed line of text and has no state or input handling.
 */
using Hexa.NET.ImGui;
using GeckoEngine.Gui.Components;

namespace GeckoEngine.Gui.Windows;

public class TestWindow : WindowComponent
{
    public TestWindow(GeckoGame game) : base(game)
    {
        
    }

    public override string Title => "Testing Window";

    public override void Layout()
    {
        ImGui.Text("test");
    }
}
