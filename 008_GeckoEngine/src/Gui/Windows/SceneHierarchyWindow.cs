/*
 * Draws an ImGui tree of drawables below a focus root and highlights the hovered one in the scene.
 * A single highlight drawable is added to the game root before the first layout and removed after
 * the last layout. Each Layout call resets a hover flag and recurses through composite drawables'
 * children. When no node was hovered that frame, it clears the highlight. Double-clicking a node
 * opens an inspector window for it, right-clicking makes that node the focus root, and the Return
 * to Root button restores the original root.
 */
using Hexa.NET.ImGui;
using GeckoEngine.Drawables;
using GeckoEngine.Gui.Components;

namespace GeckoEngine.Gui.Windows;

public class SceneHierarchyWindow : WindowComponent
{
    private readonly GeckoGame _game;
    private readonly HighlightDrawable _highlight;

    private readonly Drawable _originalRoot;
    private Drawable _root;
    private bool _highlighted;

    public SceneHierarchyWindow(GeckoGame game, Drawable root) : base(game)
    {
        _game = game;
        _originalRoot = root;
        _root = root;

        _highlight = new();
    }

    public override string Title => "Scene Hierarchy";

    public override void BeforeFirstLayout()
    {
        _game.Root.Add(_highlight);
    }

    public override void Layout()
    {
        ImGui.Text("Double click to inspect a drawable");
        ImGui.Text("Right click to focus a drawable");
        ImGui.Separator();

        // If someone wants to explore the root element, without jumping to it by mistake, add a return to root button
        if (_originalRoot != _root)
        {
            if (ImGui.Button("Return to Root"))
                _root = _originalRoot;
            else
                ImGui.Separator();
        }

        // Reset every frame so the highlight disappears once the mouse leaves all nodes.
        _highlighted = false;
        Node(_root, true);
        if (!_highlighted) _highlight.RemoveHighlight();
    }

    private void Node(Drawable d, bool root = false)
    {
        ImGuiTreeNodeFlags flags = ImGuiTreeNodeFlags.OpenOnArrow;
        if (root) flags |= ImGuiTreeNodeFlags.DefaultOpen;

        CompositeDrawable? composite = d as CompositeDrawable;

        if (composite is null) // leaf node
        {
            flags |= ImGuiTreeNodeFlags.Leaf;
            composite = null;
        }

        // Scoping by hash code keeps IDs apart for siblings that share a type name.
        ImGui.PushID(d.GetHashCode());

        bool open = ImGui.TreeNodeEx(d.GetType().Name, flags);

        if (ImGui.IsItemHovered())
        {
            _highlighted = true;
            _highlight.Highlight(d);

            if (ImGui.IsMouseDoubleClicked(ImGuiMouseButton.Left))
            {
                var window = new DrawableInspectorWindow(_game, d);
                _game.Gui.AddWindow(window);
            }
            else if (ImGui.IsMouseClicked(ImGuiMouseButton.Right))
            {
                // This node's tree level (when open) and ID are popped before the new root is drawn, which
                // keeps ImGui's stacks balanced.
                _root = d;
                if (open) ImGui.TreePop();
                ImGui.PopID();
                Node(_root, true);
                return;
            }
        }

        // A collapsed node pushes no tree level, so only the ID is popped.
        if (!open)
        {
            ImGui.PopID();
            return;
        }

        if (composite != null)
        {
            foreach (Drawable c in composite.Children)
            {
                Node(c);
            }
        }

        ImGui.TreePop();
        ImGui.PopID();
    }

    public override void AfterLastLayout()
    {
        // The highlight is taken out of the scene before the base cleanup runs.
        _game.Root.Remove(_highlight);
        base.AfterLastLayout();
    }
}
