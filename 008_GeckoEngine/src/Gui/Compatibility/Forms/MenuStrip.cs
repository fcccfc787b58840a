/*
 * A strip item that lays out its child items, in list order, inside an ImGui menu bar.
 */
using System;
using System.Collections.Generic;
using Hexa.NET.ImGui;

namespace GeckoEngine.Gui.Compatibility.Forms;

public class MenuStrip : StripItem
{
    public readonly List<StripItem> Items = [];
    public event EventHandler? MenuActivate;
    public event EventHandler? MenuDeactivate;

    public override void Layout()
    {
        // Children draw between BeginMenuBar and EndMenuBar so each lands in the bar.
        ImGui.BeginMenuBar();

        foreach (StripItem item in Items)
        {
            item.Layout();
        }
        
        ImGui.EndMenuBar();
    }
}
