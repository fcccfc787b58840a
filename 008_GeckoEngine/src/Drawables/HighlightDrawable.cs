/*
 * A translucent pink box that overlays a target by copying its size, position, origin and anchor.
 * It takes the target's parent so it shares that parent's transforms, but it is not added to the
 * parent's children.
 */
using GeckoEngine.Drawables.Shapes;
using Color = System.Drawing.Color;

namespace GeckoEngine.Drawables;

public class HighlightDrawable : Box
{
    private Drawable? _target;

    public HighlightDrawable()
    {
        Color = Color.Transparent;
        // Depth 0, where other drawables default to 0.99.
        Depth = 0f;
    }

    public void Highlight(Drawable d)
    {
        _target = d;

        Parent = d.Parent;

        Color = Color.FromArgb(72, 255, 20, 147);
        Size = d.Size;
        Position = d.Position;
        Origin = d.Origin;
        Anchor = d.Anchor;
    }

    public void RemoveHighlight()
    {
        // Hides the overlay by making it transparent; the copied geometry stays.
        _target = null;
        Color = Color.Transparent;
    }

    public override string ToString()
    {
        if (_target == this)
            return $"{nameof(HighlightDrawable)} (targeting itself)";

        return $"{nameof(HighlightDrawable)} (targeting {_target})";
    }
}
