/*
 * A minimal holder of a dependency container with an optional parent, usable to build lookup
 * chains outside the drawable tree.
 */
using GeckoEngine.Dependencies.Containers;

namespace GeckoEngine.Dependencies;

public class SimpleDependencyNode : IStoresDependencyContainer
{
    private readonly int _id;

    public SimpleDependencyNode(IStoresDependencyContainer? parent = null, int id = 0)
    {
        _id = id;
        ParentDependencyContainer = parent;
        // Created last: the container's constructor throws if the owner's Dependencies is already
        // set, and here it is still null.
        Dependencies = new DependencyContainer(this);
    }

    public IDependencyContainer Dependencies { get; }

    public override string ToString() => $"Node {_id}";

    public IStoresDependencyContainer? ParentDependencyContainer { get; }
}
