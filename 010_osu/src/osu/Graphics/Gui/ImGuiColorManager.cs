/*
 * Sets every entry of an ImGui style colour table to a fixed RGBA palette. The public ApplyColors
 * takes the library's RangeAccessor of Vector4 values and wraps it in ColorRangeAccessor, so slots
 * can be addressed by the ImGuiColors enum instead of bare integers. It then hands the wrapper to
 * the private overload, which writes one colour per enum member. Writes go through a ref-returning
 * indexer, so they land in the storage the accessor points at rather than in copies. Each call
 * rewrites the whole table and keeps no state between calls.
 */
using osu.Graphics.Gui;
using ImGuiNET;
using System.Numerics;
using osu.GameplayElements.ReplayConverter;
using System.Reflection.Emit;
using osu.Helpers;
using System.Reflection.Metadata.Ecma335;

namespace osu.Graphics.Gui
{
    internal static class ImGuiColorManager
    {
        /// <summary>
        /// Names the colour slots by index. The integer value of each member is used directly as
        /// the position in the accessor, so a member's number must match the slot it is meant to
        /// colour in the table being written. Renumbering or inserting a member would shift every
        /// later write onto a different slot.
        /// </summary>
        internal enum ImGuiColors
        {
            ImGuiCol_Text = 0,
            ImGuiCol_TextDisabled = 1,
            ImGuiCol_WindowBg = 2,
            ImGuiCol_ChildBg = 3,
            ImGuiCol_PopupBg = 4,
            ImGuiCol_Border = 5,
            ImGuiCol_BorderShadow = 6,
            ImGuiCol_FrameBg = 7,
            ImGuiCol_FrameBgHovered = 8,
            ImGuiCol_FrameBgActive = 9,
            ImGuiCol_TitleBg = 10,
            ImGuiCol_TitleBgActive = 11,
            ImGuiCol_TitleBgCollapsed = 12,
            ImGuiCol_MenuBarBg = 13,
            ImGuiCol_ScrollbarBg = 14,
            ImGuiCol_ScrollbarGrab = 15,
            ImGuiCol_ScrollbarGrabHovered = 16,
            ImGuiCol_ScrollbarGrabActive = 17,
            ImGuiCol_CheckMark = 18,
            ImGuiCol_SliderGrab = 19,
            ImGuiCol_SliderGrabActive = 20,
            ImGuiCol_Button = 21,
            ImGuiCol_ButtonHovered = 22,
            ImGuiCol_ButtonActive = 23,
            ImGuiCol_Header = 24,
            ImGuiCol_HeaderHovered = 25,
            ImGuiCol_HeaderActive = 26,
            ImGuiCol_Separator = 27,
            ImGuiCol_SeparatorHovered = 28,
            ImGuiCol_SeparatorActive = 29,
            ImGuiCol_ResizeGrip = 30,
            ImGuiCol_ResizeGripHovered = 31,
            ImGuiCol_ResizeGripActive = 32,
            ImGuiCol_TabHovered = 33,
            ImGuiCol_Tab = 34,
            ImGuiCol_TabSelected = 35,
            ImGuiCol_TabSelectedOverline = 36,
            ImGuiCol_TabDimmed = 37,
            ImGuiCol_TabDimmedSelected = 38,
            ImGuiCol_TabDimmedSelectedOverline = 39,
            ImGuiCol_DockingPreview = 40,
            ImGuiCol_DockingEmptyBg = 41,
            ImGuiCol_PlotLines = 42,
            ImGuiCol_PlotLinesHovered = 43,
            ImGuiCol_PlotHistogram = 44,
            ImGuiCol_PlotHistogramHovered = 45,
            ImGuiCol_TableHeaderBg = 46,
            ImGuiCol_TableBorderStrong = 47,
            ImGuiCol_TableBorderLight = 48,
            ImGuiCol_TableRowBg = 49,
            ImGuiCol_TableRowBgAlt = 50,
            ImGuiCol_TextLink = 51,
            ImGuiCol_TextSelectedBg = 52,
            ImGuiCol_DragDropTarget = 53,
            ImGuiCol_NavCursor = 54,
            ImGuiCol_NavWindowingHighlight = 55,
            ImGuiCol_NavWindowingDimBg = 56,
            ImGuiCol_ModalWindowDimBg = 57
        }


        /// <summary>
        /// Thin adapter over RangeAccessor that turns an ImGuiColors member into its integer index.
        /// It adds no checks of its own, so out-of-range handling is whatever the underlying
        /// accessor does.
        /// </summary>
        private sealed class ColorRangeAccessor
        {
            /// <summary>
            /// The accessor passed in; reads and writes go straight through it, and the adapter
            /// keeps no copy of the colours.
            /// </summary>
            ImGuiNET.RangeAccessor<System.Numerics.Vector4> _accessor;
            internal ColorRangeAccessor(ImGuiNET.RangeAccessor<System.Numerics.Vector4> accessor)
            {
                _accessor = accessor;
            }

            /// <summary>
            /// Returns a reference, not a value, so an assignment such as colors[x] = v in
            /// ApplyColors stores into the underlying table; a by-value getter would only change a
            /// temporary copy. For example, ImGuiCol_Border casts to 5 and writes slot 5.
            /// </summary>
            internal ref System.Numerics.Vector4 this[ImGuiColors index]
            {
                get
                {
                    return ref _accessor[(int)index];
                }
            }
        }
        /// <summary>
        /// Writes one RGBA value, with each component between 0 and 1, for each of the 58
        /// ImGuiColors members in enum order. Many interactive slots share the RGB triple 0.26,
        /// 0.59, 0.98 and differ only in alpha: Button uses 0.40 and ButtonHovered 1.00, so the
        /// hover state is the same hue drawn more opaque. Entries with alpha 0.00 (ChildBg,
        /// BorderShadow, TableRowBg, TabDimmedSelectedOverline) are fully transparent whatever
        /// their RGB.
        /// </summary>
        static void ApplyColors(ColorRangeAccessor colors)
        {
            colors[ImGuiColors.ImGuiCol_Text] = ImVec4(1.00f, 1.00f, 1.00f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TextDisabled] = ImVec4(0.50f, 0.50f, 0.50f, 1.00f);
            // Window and popup backgrounds use alpha 0.94 rather than 1.00, so they are slightly
            // translucent.
            colors[ImGuiColors.ImGuiCol_WindowBg] = ImVec4(0.06f, 0.06f, 0.06f, 0.94f);
            colors[ImGuiColors.ImGuiCol_ChildBg] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
            colors[ImGuiColors.ImGuiCol_PopupBg] = ImVec4(0.08f, 0.08f, 0.08f, 0.94f);
            colors[ImGuiColors.ImGuiCol_Border] = ImVec4(0.43f, 0.43f, 0.50f, 0.50f);
            colors[ImGuiColors.ImGuiCol_BorderShadow] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
            colors[ImGuiColors.ImGuiCol_FrameBg] = ImVec4(0.16f, 0.29f, 0.48f, 0.54f);
            colors[ImGuiColors.ImGuiCol_FrameBgHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.40f);
            colors[ImGuiColors.ImGuiCol_FrameBgActive] = ImVec4(0.26f, 0.59f, 0.98f, 0.67f);
            colors[ImGuiColors.ImGuiCol_TitleBg] = ImVec4(0.04f, 0.04f, 0.04f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TitleBgActive] = ImVec4(0.16f, 0.29f, 0.48f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TitleBgCollapsed] = ImVec4(0.00f, 0.00f, 0.00f, 0.51f);
            colors[ImGuiColors.ImGuiCol_MenuBarBg] = ImVec4(0.14f, 0.14f, 0.14f, 1.00f);
            colors[ImGuiColors.ImGuiCol_ScrollbarBg] = ImVec4(0.02f, 0.02f, 0.02f, 0.53f);
            colors[ImGuiColors.ImGuiCol_ScrollbarGrab] = ImVec4(0.31f, 0.31f, 0.31f, 1.00f);
            colors[ImGuiColors.ImGuiCol_ScrollbarGrabHovered] = ImVec4(0.41f, 0.41f, 0.41f, 1.00f);
            colors[ImGuiColors.ImGuiCol_ScrollbarGrabActive] = ImVec4(0.51f, 0.51f, 0.51f, 1.00f);
            colors[ImGuiColors.ImGuiCol_CheckMark] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_SliderGrab] = ImVec4(0.24f, 0.52f, 0.88f, 1.00f);
            colors[ImGuiColors.ImGuiCol_SliderGrabActive] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_Button] = ImVec4(0.26f, 0.59f, 0.98f, 0.40f);
            colors[ImGuiColors.ImGuiCol_ButtonHovered] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_ButtonActive] = ImVec4(0.06f, 0.53f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_Header] = ImVec4(0.26f, 0.59f, 0.98f, 0.31f);
            colors[ImGuiColors.ImGuiCol_HeaderHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.80f);
            colors[ImGuiColors.ImGuiCol_HeaderActive] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_Separator] = ImVec4(0.43f, 0.43f, 0.50f, 0.50f);
            colors[ImGuiColors.ImGuiCol_SeparatorHovered] = ImVec4(0.10f, 0.40f, 0.75f, 0.78f);
            colors[ImGuiColors.ImGuiCol_SeparatorActive] = ImVec4(0.10f, 0.40f, 0.75f, 1.00f);
            colors[ImGuiColors.ImGuiCol_ResizeGrip] = ImVec4(0.26f, 0.59f, 0.98f, 0.20f);
            colors[ImGuiColors.ImGuiCol_ResizeGripHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.67f);
            colors[ImGuiColors.ImGuiCol_ResizeGripActive] = ImVec4(0.26f, 0.59f, 0.98f, 0.95f);
            colors[ImGuiColors.ImGuiCol_TabHovered] = ImVec4(0.26f, 0.59f, 0.98f, 0.80f);
            colors[ImGuiColors.ImGuiCol_Tab] = ImVec4(0.18f, 0.35f, 0.58f, 0.86f);
            colors[ImGuiColors.ImGuiCol_TabSelected] = ImVec4(0.20f, 0.41f, 0.68f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TabSelectedOverline] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TabDimmed] = ImVec4(0.07f, 0.10f, 0.15f, 0.97f);
            colors[ImGuiColors.ImGuiCol_TabDimmedSelected] = ImVec4(0.14f, 0.26f, 0.42f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TabDimmedSelectedOverline] = ImVec4(0.50f, 0.50f, 0.50f, 0.00f);
            colors[ImGuiColors.ImGuiCol_DockingPreview] = ImVec4(0.26f, 0.59f, 0.98f, 0.70f);
            colors[ImGuiColors.ImGuiCol_DockingEmptyBg] = ImVec4(0.20f, 0.20f, 0.20f, 1.00f);
            colors[ImGuiColors.ImGuiCol_PlotLines] = ImVec4(0.61f, 0.61f, 0.61f, 1.00f);
            colors[ImGuiColors.ImGuiCol_PlotLinesHovered] = ImVec4(1.00f, 0.43f, 0.35f, 1.00f);
            colors[ImGuiColors.ImGuiCol_PlotHistogram] = ImVec4(0.90f, 0.70f, 0.00f, 1.00f);
            colors[ImGuiColors.ImGuiCol_PlotHistogramHovered] = ImVec4(1.00f, 0.60f, 0.00f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TableHeaderBg] = ImVec4(0.19f, 0.19f, 0.20f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TableBorderStrong] = ImVec4(0.31f, 0.31f, 0.35f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TableBorderLight] = ImVec4(0.23f, 0.23f, 0.25f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TableRowBg] = ImVec4(0.00f, 0.00f, 0.00f, 0.00f);
            // TableRowBgAlt is white at alpha 0.06, so alternate rows come out only slightly
            // lighter than the fully transparent TableRowBg rows.
            colors[ImGuiColors.ImGuiCol_TableRowBgAlt] = ImVec4(1.00f, 1.00f, 1.00f, 0.06f);
            colors[ImGuiColors.ImGuiCol_TextLink] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_TextSelectedBg] = ImVec4(0.26f, 0.59f, 0.98f, 0.35f);
            colors[ImGuiColors.ImGuiCol_DragDropTarget] = ImVec4(1.00f, 1.00f, 0.00f, 0.90f);
            colors[ImGuiColors.ImGuiCol_NavCursor] = ImVec4(0.26f, 0.59f, 0.98f, 1.00f);
            colors[ImGuiColors.ImGuiCol_NavWindowingHighlight] = ImVec4(1.00f, 1.00f, 1.00f, 0.70f);
            colors[ImGuiColors.ImGuiCol_NavWindowingDimBg] = ImVec4(0.80f, 0.80f, 0.80f, 0.20f);
            colors[ImGuiColors.ImGuiCol_ModalWindowDimBg] = ImVec4(0.80f, 0.80f, 0.80f, 0.35f);
        }

        /// <summary>
        /// Builds a Vector4 from the components in r, g, b, a order with no clamping, so a value
        /// outside 0..1 would be stored exactly as given.
        /// </summary>
        private static Vector4 ImVec4(float r, float g, float b, float a)
        {
            return new Vector4(r, g, b, a);
        }



        /// <summary>
        /// Entry point for callers that hold the raw accessor. Overload resolution picks this
        /// method for a RangeAccessor argument and the private one for the wrapper, so the wrapper
        /// type never leaves this class.
        /// </summary>
        internal static void ApplyColors(ImGuiNET.RangeAccessor<Vector4> colors)
        {
            ApplyColors(new ColorRangeAccessor(colors));
        }
    }
}
