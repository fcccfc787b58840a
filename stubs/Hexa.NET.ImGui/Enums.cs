// Stand-in for the Hexa.NET.ImGui binding: the flag and index enums the project names.
using System;

namespace Hexa.NET.ImGui
{
    [Flags]
    public enum ImGuiConfigFlags
    {
        None = 0,
        DockingEnable = 1 << 7,
        ViewportsEnable = 1 << 10,
        DpiEnableScaleFonts = 1 << 15,
    }

    [Flags]
    public enum ImGuiWindowFlags
    {
        None = 0,
        HorizontalScrollbar = 1 << 11,
        NoSavedSettings = 1 << 8,
    }

    [Flags]
    public enum ImGuiTreeNodeFlags
    {
        None = 0,
        DefaultOpen = 1 << 5,
        OpenOnArrow = 1 << 7,
        Leaf = 1 << 8,
    }

    [Flags]
    public enum ImGuiItemFlags
    {
        None = 0,
        MixedValue = 1 << 12,
    }

    public enum ImGuiMouseButton
    {
        Left = 0,
        Right = 1,
        Middle = 2,
    }

    public enum ImGuiCol
    {
        Text = 0,
        Count = 58,
    }
}
