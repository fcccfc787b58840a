using GeckoEngine.Graphics.Rendering;

namespace GeckoEngine.Drawables;

public class CompositeDrawable : Drawable
{
    private readonly List<Drawable> _children = [];

    public IReadOnlyList<Drawable> Children => _children.AsReadOnly();

    /// <summary>
    ///     Adds a child to the collection and sets the parent of the child to this composite.
    /// </summary>
    public void Add(Drawable child)
    {
        _children.Add(child);
        child.Parent = this;
    }

    /// <summary>
    ///     Removes a child from the collection and sets its parent to null.
    /// </summary>
    public void Remove(Drawable child)
    {
        _children.Remove(child);
        child.Parent = null;
    }

    public override void Update()
    {
        foreach (var child in _children) child.Update();
    }

    public override void Draw(IRenderer renderer)
    {
        foreach (var child in _children) child.Draw(renderer);
    }
}
