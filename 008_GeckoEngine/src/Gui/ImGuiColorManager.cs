/*
 * Fills a caller-supplied span of RGBA float colors with a fixed palette, one slot per GUI element
 * kind. The nested enum supplies the slot indices: each entry's value is its position in the
 * declaration, counted from zero, and ApplyColors casts it to int to pick the span element.
 * ApplyColors only writes and keeps no state, so calling it again rewrites the same values.
 */
using System;
using System.Numerics;

namespace GeckoEngine.Gui;

public static class ImGuiColorManager
{
    /// <summary>
    /// The declaration order is the index layout. ImGuiCol_Text is 0, ImGuiCol_WindowBg is 2 and
    /// ImGuiCol_ModalWindowDimBg is 57, so the span must hold at least 58 elements. Inserting,
    /// removing or sorting entries shifts every later index. ImGuiCol_TabHovered (33) sits before
    /// ImGuiCol_Tab (34), and swapping those two entries would swap their colors.
    /// </summary>
    internal enum ImGuiColors
    {
        ImGuiCol_Text,
        ImGuiCol_TextDisabled,
        ImGuiCol_WindowBg,
        ImGuiCol_ChildBg,
        ImGuiCol_PopupBg,
        ImGuiCol_Border,
        ImGuiCol_BorderShadow,
        ImGuiCol_FrameBg,
        ImGuiCol_FrameBgHovered,
        ImGuiCol_FrameBgActive,
        ImGuiCol_TitleBg,
        ImGuiCol_TitleBgActive,
        ImGuiCol_TitleBgCollapsed,
        ImGuiCol_MenuBarBg,
        ImGuiCol_ScrollbarBg,
        ImGuiCol_ScrollbarGrab,
        ImGuiCol_ScrollbarGrabHovered,
        ImGuiCol_ScrollbarGrabActive,
        ImGuiCol_CheckMark,
        ImGuiCol_SliderGrab,
        ImGuiCol_SliderGrabActive,
        ImGuiCol_Button,
        ImGuiCol_ButtonHovered,
        ImGuiCol_ButtonActive,
        ImGuiCol_Header,
        ImGuiCol_HeaderHovered,
        ImGuiCol_HeaderActive,
        ImGuiCol_Separator,
        ImGuiCol_SeparatorHovered,
        ImGuiCol_SeparatorActive,
        ImGuiCol_ResizeGrip,
        ImGuiCol_ResizeGripHovered,
        ImGuiCol_ResizeGripActive,
        ImGuiCol_TabHovered,
        ImGuiCol_Tab,
        ImGuiCol_TabSelected,
        ImGuiCol_TabSelectedOverline,
        ImGuiCol_TabDimmed,
        ImGuiCol_TabDimmedSelected,
        ImGuiCol_TabDimmedSelectedOverline,
        ImGuiCol_DockingPreview,
        ImGuiCol_DockingEmptyBg,
        ImGuiCol_PlotLines,
        ImGuiCol_PlotLinesHovered,
        ImGuiCol_PlotHistogram,
        ImGuiCol_PlotHistogramHovered,
        ImGuiCol_TableHeaderBg,
        ImGuiCol_TableBorderStrong,
        ImGuiCol_TableBorderLight,
        ImGuiCol_TableRowBg,
        ImGuiCol_TableRowBgAlt,
        ImGuiCol_TextLink,
        ImGuiCol_TextSelectedBg,
        ImGuiCol_DragDropTarget,
        ImGuiCol_NavCursor,
        ImGuiCol_NavWindowingHighlight,
        ImGuiCol_NavWindowingDimBg,
        ImGuiCol_ModalWindowDimBg
    }

    /// <summary>
    /// Writes run in enum order. A span shorter than 58 elements takes writes up to its last index,
    /// then throws IndexOutOfRangeException with the earlier slots already changed. Any slots
    /// beyond index 57 are left as they were. Each value is red, green, blue and alpha in the 0 to
    /// 1 range.
    /// </summary>
    public static void ApplyColors(Span<Vector4> colors)
    {
        colors[(int)ImGuiColors.ImGuiCol_Text] = ImVec4(1.00f, 1.00f, 1.00f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TextDisabled] = ImVec4(0.50f, 0.50f, 0.50f, 1.00f);
        // Alpha 0.70 leaves window backgrounds partly see-through, while popups at 0.94 are nearly
        // opaque.
        colors[(int)ImGuiColors.ImGuiCol_WindowBg] = ImVec4(0.03f, 0.03f, 0.03f, 0.70f);
        // Alpha 0 makes child backgrounds fully transparent, so the parent window shows through.
        // BorderShadow, TableRowBg and TabDimmedSelectedOverline below are transparent the same
        // way.
        colors[(int)ImGuiColors.ImGuiCol_ChildBg] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
        colors[(int)ImGuiColors.ImGuiCol_PopupBg] = ImVec4(0.08f, 0.08f, 0.08f, 0.94f);
        colors[(int)ImGuiColors.ImGuiCol_Border] = ImVec4(0.43f, 0.43f, 0.50f, 0.50f);
        colors[(int)ImGuiColors.ImGuiCol_BorderShadow] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
        colors[(int)ImGuiColors.ImGuiCol_FrameBg] = ImVec4(0.16f, 0.29f, 0.48f, 0.85f);
        // Hovered and active frames share one blue and differ only in alpha, 0.58 against 0.67.
        // The same blue recurs below for buttons, headers, grips and tabs, with alpha expressing
        // each state.
        colors[(int)ImGuiColors.ImGuiCol_FrameBgHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.58f);
        colors[(int)ImGuiColors.ImGuiCol_FrameBgActive] = ImVec4(0.26f, 0.59f, 0.98f, 0.67f);
        colors[(int)ImGuiColors.ImGuiCol_TitleBg] = ImVec4(0.04f, 0.04f, 0.04f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TitleBgActive] = ImVec4(0.16f, 0.29f, 0.48f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TitleBgCollapsed] = ImVec4(0.00f, 0.00f, 0.00f, 0.51f);
        colors[(int)ImGuiColors.ImGuiCol_MenuBarBg] = ImVec4(0.14f, 0.14f, 0.14f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_ScrollbarBg] = ImVec4(0.02f, 0.02f, 0.02f, 0.53f);
        colors[(int)ImGuiColors.ImGuiCol_ScrollbarGrab] = ImVec4(0.31f, 0.31f, 0.31f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_ScrollbarGrabHovered] = ImVec4(0.41f, 0.41f, 0.41f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_ScrollbarGrabActive] = ImVec4(0.51f, 0.51f, 0.51f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_CheckMark] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_SliderGrab] = ImVec4(0.24f, 0.52f, 0.88f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_SliderGrabActive] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        // Buttons go from 0.40 alpha at rest to fully opaque when hovered, and turn a deeper blue
        // when active.
        colors[(int)ImGuiColors.ImGuiCol_Button] = ImVec4(0.26f, 0.59f, 0.98f, 0.40f);
        colors[(int)ImGuiColors.ImGuiCol_ButtonHovered] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_ButtonActive] = ImVec4(0.06f, 0.53f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_Header] = ImVec4(0.26f, 0.59f, 0.98f, 0.31f);
        colors[(int)ImGuiColors.ImGuiCol_HeaderHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.80f);
        colors[(int)ImGuiColors.ImGuiCol_HeaderActive] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_Separator] = ImVec4(0.43f, 0.43f, 0.50f, 0.50f);
        colors[(int)ImGuiColors.ImGuiCol_SeparatorHovered] = ImVec4(0.10f, 0.40f, 0.75f, 0.78f);
        colors[(int)ImGuiColors.ImGuiCol_SeparatorActive] = ImVec4(0.10f, 0.40f, 0.75f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_ResizeGrip] = ImVec4(0.26f, 0.59f, 0.98f, 0.20f);
        colors[(int)ImGuiColors.ImGuiCol_ResizeGripHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.67f);
        colors[(int)ImGuiColors.ImGuiCol_ResizeGripActive] = ImVec4(0.26f, 0.59f, 0.98f, 0.95f);
        colors[(int)ImGuiColors.ImGuiCol_TabHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.80f);
        colors[(int)ImGuiColors.ImGuiCol_Tab] = ImVec4(0.18f, 0.35f, 0.58f, 0.86f);
        colors[(int)ImGuiColors.ImGuiCol_TabSelected] = ImVec4(0.20f, 0.41f, 0.68f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TabSelectedOverline] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TabDimmed] = ImVec4(0.07f, 0.10f, 0.15f, 0.97f);
        colors[(int)ImGuiColors.ImGuiCol_TabDimmedSelected] = ImVec4(0.14f, 0.26f, 0.42f, 1.00f);
        // Zero alpha hides this overline entirely even though its RGB is mid gray.
        colors[(int)ImGuiColors.ImGuiCol_TabDimmedSelectedOverline] = ImVec4(0.50f, 0.50f, 0.50f, 0.00f);
        colors[(int)ImGuiColors.ImGuiCol_DockingPreview] = ImVec4(0.26f, 0.59f, 0.98f, 0.70f);
        colors[(int)ImGuiColors.ImGuiCol_DockingEmptyBg] = ImVec4(0.20f, 0.20f, 0.20f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_PlotLines] = ImVec4(0.61f, 0.61f, 0.61f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_PlotLinesHovered] = ImVec4(1.00f, 0.43f, 0.35f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_PlotHistogram] = ImVec4(0.90f, 0.70f, 0.00f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_PlotHistogramHovered] = ImVec4(1.00f, 0.60f, 0.00f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TableHeaderBg] = ImVec4(0.19f, 0.19f, 0.20f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TableBorderStrong] = ImVec4(0.31f, 0.31f, 0.35f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TableBorderLight] = ImVec4(0.23f, 0.23f, 0.25f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TableRowBg] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
        // Alternate table rows get white at 0.06 alpha, a faint tint over the transparent row
        // background set just above.
        colors[(int)ImGuiColors.ImGuiCol_TableRowBgAlt] = ImVec4(1.00f, 1.00f, 1.00f, 0.06f);
        colors[(int)ImGuiColors.ImGuiCol_TextLink] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_TextSelectedBg] = ImVec4(0.26f, 0.59f, 0.98f, 0.35f);
        colors[(int)ImGuiColors.ImGuiCol_DragDropTarget] = ImVec4(1.00f, 1.00f, 0.00f, 0.90f);
        colors[(int)ImGuiColors.ImGuiCol_NavCursor] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
        colors[(int)ImGuiColors.ImGuiCol_NavWindowingHighlight] = ImVec4(1.00f, 1.00f, 1.00f, 0.70f);
        // Both dim overlays use the same light gray and differ only in alpha: 0.20 while switching
        // windows and 0.35 behind modals.
        colors[(int)ImGuiColors.ImGuiCol_NavWindowingDimBg] = ImVec4(0.80f, 0.80f, 0.80f, 0.20f);
        colors[(int)ImGuiColors.ImGuiCol_ModalWindowDimBg] = ImVec4(0.80f, 0.80f, 0.80f, 0.35f);
    }
    
    /// <summary>
    /// Keeps the argument order of Vector4, so X, Y, Z and W hold red, green, blue and alpha.
    /// </summary>
    private static Vector4 ImVec4(float r, float g, float b, float a)
        => new Vector4(r, g, b, a);

}
