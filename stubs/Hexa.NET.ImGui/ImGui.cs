// Stand-in for the Hexa.NET.ImGui binding: plain, as it draws no UI. It keeps what ImGui keeps
// between calls (the current context, frame, windows, ID stack, tree-node open state and the
// style and font stacks) and, like ImGui, fails a frame whose stacks are left unbalanced. No item
// is ever hovered or clicked, buttons and checkboxes are never pressed, and every window is shown.
using System;
using System.Numerics;

namespace Hexa.NET.ImGui
{
    public static partial class ImGui
    {
        private static ImGuiContext _current;

        private static ImGuiContext Current => _current ?? throw new InvalidOperationException("No current ImGui context: call CreateContext first.");

        public static ImGuiContextPtr CreateContext()
        {
            var context = new ImGuiContext();
            _current ??= context;
            return new ImGuiContextPtr(context);
        }

        public static void SetCurrentContext(ImGuiContextPtr context) => _current = context.Context;

        public static void DestroyContext(ImGuiContextPtr context)
        {
            if (_current == context.Context)
                _current = null;
        }

        public static ImGuiIOPtr GetIO() => new ImGuiIOPtr(Current.IO);

        public static ImGuiStylePtr GetStyle() => new ImGuiStylePtr(Current.Style);

        public static void NewFrame()
        {
            ImGuiContext c = Current;
            if (c.IO.DisplaySize.X < 0 || c.IO.DisplaySize.Y < 0)
                throw new InvalidOperationException("Invalid DisplaySize value.");
            c.InFrame = true;
        }

        public static void Render()
        {
            ImGuiContext c = Current;
            if (!c.InFrame)
                throw new InvalidOperationException("Render called without NewFrame.");
            if (c.Windows.Count != 0)
                throw new InvalidOperationException($"Missing End() for window '{c.Windows.Peek()}'.");
            if (c.Ids.Count != 0)
                throw new InvalidOperationException("PushID/PopID mismatch.");
            if (c.TreeDepth != 0)
                throw new InvalidOperationException("Missing TreePop().");
            if (c.StyleColors != 0 || c.ItemFlags != 0 || c.Fonts != 0)
                throw new InvalidOperationException("PushStyleColor/PushItemFlag/PushFont without a matching Pop.");
            c.InFrame = false;
        }

        public static ImDrawDataPtr GetDrawData() => new ImDrawDataPtr
        {
            DisplaySize = Current.IO.DisplaySize,
            CmdLists = Array.Empty<ImDrawListPtr>(),
        };

        public static void ShowDemoWindow(ref bool open)
        {
        }

        public static bool Begin(string name, ImGuiWindowFlags flags = ImGuiWindowFlags.None)
        {
            Current.Windows.Push(name);
            return true;
        }

        public static bool Begin(string name, ref bool open, ImGuiWindowFlags flags = ImGuiWindowFlags.None) => Begin(name, flags);

        public static void End()
        {
            if (Current.Windows.Count == 0)
                throw new InvalidOperationException("End() called without a matching Begin().");
            Current.Windows.Pop();
        }

        public static void Text(string text)
        {
        }

        public static void SameLine(float offsetFromStartX = 0f, float spacing = -1f)
        {
        }

        public static void Separator()
        {
        }

        public static bool Button(string label) => false;

        public static bool Checkbox(string label, ref bool v) => false;

        public static bool BeginMenuBar() => true;

        public static void EndMenuBar()
        {
        }

        public static void PushFont(ImFontPtr font, float size) => Current.Fonts++;

        public static void PopFont() => Pop(ref Current.Fonts, "PopFont");

        public static void PushStyleColor(ImGuiCol idx, Vector4 col) => Current.StyleColors++;

        public static void PopStyleColor(int count = 1)
        {
            for (int i = 0; i < count; i++)
                Pop(ref Current.StyleColors, "PopStyleColor");
        }

        public static void PushItemFlag(ImGuiItemFlags option, bool enabled) => Current.ItemFlags++;

        public static void PopItemFlag() => Pop(ref Current.ItemFlags, "PopItemFlag");

        public static void PushID(int id) => Current.Ids.Push(id);

        public static void PopID()
        {
            if (Current.Ids.Count == 0)
                throw new InvalidOperationException("PopID() called without a matching PushID().");
            Current.Ids.Pop();
        }

        /// <summary>
        /// Open when the node was opened before, or at first when it is a leaf or DefaultOpen. An
        /// open node pushes a tree level that TreePop closes.
        /// </summary>
        public static bool TreeNodeEx(string label, ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.None)
        {
            ImGuiContext c = Current;
            int id = (c.Ids.Count == 0 ? 0 : c.Ids.Peek()) * 31 + label.GetHashCode();

            if (!c.OpenNodes.TryGetValue(id, out bool open))
                c.OpenNodes[id] = open = (flags & (ImGuiTreeNodeFlags.DefaultOpen | ImGuiTreeNodeFlags.Leaf)) != 0;
            open |= (flags & ImGuiTreeNodeFlags.Leaf) != 0;

            if (open)
                c.TreeDepth++;
            return open;
        }

        public static void TreePop() => Pop(ref Current.TreeDepth, "TreePop");

        public static bool IsItemHovered() => false;

        public static bool IsMouseClicked(ImGuiMouseButton button) => false;

        public static bool IsMouseDoubleClicked(ImGuiMouseButton button) => false;

        private static void Pop(ref int depth, string call)
        {
            if (depth == 0)
                throw new InvalidOperationException($"{call}() called without a matching push.");
            depth--;
        }
    }
}
