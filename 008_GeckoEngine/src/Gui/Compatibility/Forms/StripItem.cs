/*
 * Base for strip entries: shared position, label and enabled fields, plus an abstract Layout that
 * draws the entry.
 */
using System.Drawing;

namespace GeckoEngine.Gui.Compatibility.Forms;

public abstract class StripItem
{
    public Point Location;
    public string Name;
    public Size Size;
    public int TabIndex;
    public string Text;

    public bool Enabled = true;
    
    public abstract void Layout();
}
