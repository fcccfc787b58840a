// Stand-in for the Hexa.NET.ImGui binding: the tabs, table, text layout and draw-list calls of the
// editor's ImGui AiMod window. Like the rest of the stand-in it draws nothing: tabs and tables open
// empty, nothing is selected or focused and the draw list keeps no shapes. Colours pack as ImGui's do.
using System;
using System.Numerics;

namespace Hexa.NET.ImGui
{
    [Flags]
    public enum ImGuiTableFlags
    {
        None = 0,
        RowBg = 1 << 6,
        Borders = 0xF << 7,
        SizingStretchSame = 4 << 13,
    }

    [Flags]
    public enum ImGuiTableColumnFlags
    {
        None = 0,
        WidthStretch = 1 << 3,
        WidthFixed = 1 << 4,
    }

    [Flags]
    public enum ImGuiSelectableFlags
    {
        None = 0,
        SpanAllColumns = 1 << 1,
    }

    [Flags]
    public enum ImGuiFocusedFlags
    {
        None = 0,
        AnyWindow = 1 << 2,
    }

    public static partial class ImGui
    {
        public static float GetTextLineHeightWithSpacing() => 0f;

        public static bool BeginTabBar(string strId) => true;

        public static void EndTabBar()
        {
        }

        public static bool BeginTabItem(string label) => true;

        public static void EndTabItem()
        {
        }

        public static bool BeginChild(string strId, Vector2 size) => BeginChild(strId, size, ImGuiChildFlags.None, ImGuiWindowFlags.None);

        public static bool BeginTable(string strId, int columns, ImGuiTableFlags flags) => true;

        public static void TableSetupColumn(string label, ImGuiTableColumnFlags flags, float initWidthOrWeight = 0f)
        {
        }

        public static void TableHeadersRow()
        {
        }

        public static void TableNextRow()
        {
        }

        public static bool TableSetColumnIndex(int columnN) => true;

        public static void EndTable()
        {
        }

        public static Vector2 GetCursorScreenPos() => Vector2.Zero;

        public static void SetCursorScreenPos(Vector2 pos)
        {
        }

        public static float GetCursorPosX() => 0f;

        public static float GetCursorPosY() => 0f;

        public static void SetCursorPosY(float localY)
        {
        }

        public static float GetColumnWidth() => 0f;

        public static Vector2 CalcTextSize(string text, bool hideTextAfterDoubleHash, float wrapWidth) => Vector2.Zero;

        public static bool Selectable(string label, bool selected, ImGuiSelectableFlags flags, Vector2 size) => false;

        public static void PushTextWrapPos(float wrapLocalPosX)
        {
        }

        public static void PopTextWrapPos()
        {
        }

        public static void TextUnformatted(string text)
        {
        }

        public static bool IsWindowFocused(ImGuiFocusedFlags flags) => false;

        public static ImDrawListPtr GetWindowDrawList() => new ImDrawListPtr();

        public static uint ColorConvertFloat4ToU32(Vector4 col)
        {
            uint channel(float v) => (uint)(Math.Min(Math.Max(v, 0f), 1f) * 255f + 0.5f);
            return channel(col.X) | channel(col.Y) << 8 | channel(col.Z) << 16 | channel(col.W) << 24;
        }
    }

    public static class ImDrawListPtrForAiMod
    {
        public static void AddTriangleFilled(this ImDrawListPtr drawList, Vector2 p1, Vector2 p2, Vector2 p3, uint col)
        {
        }

        public static void AddRectFilled(this ImDrawListPtr drawList, Vector2 pMin, Vector2 pMax, uint col)
        {
        }

        public static void AddCircleFilled(this ImDrawListPtr drawList, Vector2 center, float radius, uint col)
        {
        }

        public static void AddLine(this ImDrawListPtr drawList, Vector2 p1, Vector2 p2, uint col, float thickness)
        {
        }
    }

    public static class ImGuiStylePtrForAiMod
    {
        extension(ImGuiStylePtr style)
        {
            public Vector2 CellPadding => new Vector2(4, 2);
        }
    }
}
