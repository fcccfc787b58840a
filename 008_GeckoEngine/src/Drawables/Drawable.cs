/*
 * Base of every drawable element. It holds position, size, scale, rotation, origin, anchor and
 * colour. Its DrawInfo is built by stacking this element's transform on top of its parent's.
 * Anchor picks a point on the parent's size and Origin picks a point on the element's own size.
 * Dependencies come from the element's own container once CreateDependencyContainer is called;
 * otherwise they come from the parent's container, wrapped in a read-only proxy.
 */
using GeckoEngine.Dependencies;
using GeckoEngine.Dependencies.Containers;
using GeckoEngine.Extensions;
using GeckoEngine.Graphics;
using GeckoEngine.Graphics.Rendering;
using Color = System.Drawing.Color;
using Vector2 = System.Numerics.Vector2;

namespace GeckoEngine.Drawables;

public abstract class Drawable : IStoresDependencyContainer
{
    public float Depth = 0.99f;
    public float X;
    public float Y;

    public Vector2 Position
    {
        get => new Vector2(X, Y);
        set
        {
            X = value.X;
            Y = value.Y;
        }
    }

    public float Width;
    public float Height;

    public Vector2 Size
    {
        get => new Vector2(Width, Height);
        set
        {
            Width = value.X;
            Height = value.Y;
        }
    }

    public Vector2 Scale = Vector2.One;
    public float Rotation;

    public Anchor Origin = Anchor.TopLeft;

    /// <summary>
    /// Origin as a pixel offset inside this element's own size; e.g. Centre on a 100x40 element
    /// gives (50, 20), while TopLeft short-circuits to zero.
    /// </summary>
    public Vector2 OriginPosition => Origin == Anchor.TopLeft ? Vector2.Zero : ComputeAnchorPosition(Size, Origin);

    public Vector2 RelativeOriginPosition => Origin == Anchor.TopLeft ? Vector2.Zero : ComputeAnchorPosition(Size, Origin);

    public Anchor Anchor = Anchor.TopLeft;

    /// <summary>
    /// With no parent this is zero, so the anchor adds no offset.
    /// </summary>
    public Vector2 AnchorPosition => RelativeAnchorPosition * (Parent?.Size ?? Vector2.Zero);

    /// <summary>
    /// Anchor as a fraction of the parent's size, 0, 0.5 or 1 per axis; e.g. BottomRight gives (1,
    /// 1), which AnchorPosition turns into (800, 600) on an 800x600 parent. Left and top flags
    /// leave the axis at 0.
    /// </summary>
    public Vector2 RelativeAnchorPosition
    {
        get
        {
            var result = Vector2.Zero;

            if (Anchor.HasFlag(Anchor.XCentre))
                result.X = 0.5f;
            else if (Anchor.HasFlag(Anchor.XRight)) result.X = 1f;

            if (Anchor.HasFlag(Anchor.YCentre))
                result.Y = 0.5f;
            else if (Anchor.HasFlag(Anchor.YBottom)) result.Y = 1f;

            return result;
        }
    }

    static Vector2 ComputeAnchorPosition(Vector2 size, Anchor anchor)
    {
        var result = Vector2.Zero;

        if (anchor.HasFlag(Anchor.XCentre))
            result.X = size.X / 2;
        else if (anchor.HasFlag(Anchor.XRight)) result.X = size.X;

        if (anchor.HasFlag(Anchor.YCentre))
            result.Y = size.Y / 2;
        else if (anchor.HasFlag(Anchor.YBottom)) result.Y = size.Y;

        return result;
    }

    public Color Color = Color.White;

    public Vector2 DrawPosition => AnchorPosition + Position;

    public DrawInfo DrawInfo
    {
        get
        {
            // Recomputed on every access by walking up the parent chain, so children inherit their
            // parent's position, rotation and scale; an element with no parent starts from a
            // default DrawInfo.
            var info = Parent?.DrawInfo ?? new DrawInfo();

            var drawPosition = Position + AnchorPosition;
            info.ApplyTransforms(drawPosition, OriginPosition, Rotation, Scale);

            return info;
        }
    }

    public CompositeDrawable Parent;

    private DependencyContainer _dependencies;

    /// <summary>
    /// Gives this element its own writable container; later calls keep the existing one.
    /// </summary>
    protected void CreateDependencyContainer()
    {
        if (_dependencies != null) return;

        _dependencies = new DependencyContainer(this);
    }

    public virtual IDependencyContainer Dependencies
    {
        get
        {
            if (_dependencies != null) return _dependencies;

            // Reached when neither this element nor any ancestor up the chain supplies a
            // container.
            if (Parent == null) throw new InvalidOperationException("Broken DependencyContainer chain");

            var parentDeps = Parent.Dependencies;
            // A proxy cannot wrap another proxy, so an ancestor's proxy is passed down as is; a
            // real container is wrapped so that children cannot Add or Remove entries on it.
            if (parentDeps is ProxyDependencyContainer)
                return parentDeps;
            return new ProxyDependencyContainer(parentDeps);
        }
    }

    public virtual IStoresDependencyContainer ParentDependencyContainer => Parent;

    public virtual void Update()
    {
    }

    public virtual void Draw(IRenderer renderer)
    {
    }
}
