/*
 * Three-state check value, where -1 means indeterminate.
 */
namespace GeckoEngine.Gui.Compatibility.Forms;

public enum CheckState : sbyte
{
    Indeterminate = -1,
    Unchecked = 0,
    Checked = 1
}
