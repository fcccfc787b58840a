/*
 * Shows one drawable's instance fields, public and non-public, as read-only text lines. The field
 * set is collected once by reflection in the constructor. Each Layout call then reads the current
 * values and prints one "name: value" line per field, showing "<null>" for null values.
 */
using System.Collections.Frozen;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Hexa.NET.ImGui;
using GeckoEngine.Drawables;
using GeckoEngine.Gui.Components;

namespace GeckoEngine.Gui.Windows;

public class DrawableInspectorWindow : WindowComponent
{
    private readonly Drawable _drawable;
    private readonly FrozenSet<FieldInfo> _info;

    public DrawableInspectorWindow(GeckoGame game, Drawable drawable) : base(game)
    {
        _drawable = drawable;
        // Private fields declared on base classes are not returned by GetFields, so only those
        // base members visible to the derived type appear.
        _info = _drawable.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).ToFrozenSet();
    }

    public override ImGuiWindowFlags Flags => ImGuiWindowFlags.NoSavedSettings;

    /// <summary>
    /// The hash code keeps titles distinct when two drawables of the same type are inspected at
    /// once.
    /// </summary>
    public override string Title => $"Drawable Inspector - {_drawable.GetType().Name} {_drawable.GetHashCode()}";

    public override void Layout()
    {
        foreach (FieldInfo field in _info)
        {
            string value = field.GetValue(_drawable)?.ToString() ?? "<null>";
            ImGui.Text($"{field.Name}: {value}");
        }
    }
}
