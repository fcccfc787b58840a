using System;
using GeckoEngine.Dependencies;
using GeckoEngine.Dependencies.Containers;
using GeckoEngine.Drawables;
using GeckoEngine.Extensions;
using Xunit;

namespace RetroGecko.Tests.Engine;

public class DependencyContainerTests
{
    private interface IService;

    private class Service : IService;

    private class OtherService;

    [Fact]
    public void ContainersResolveByExactTypeOrImplementationThroughTheParentChain()
    {
        var root = new SimpleDependencyNode(id: 1);
        var child = new SimpleDependencyNode(root, 2);
        var service = new Service();
        root.Dependencies.Add(service);

        Assert.Same(service, child.Dependencies.MustGet<Service>());
        Assert.Same(service, child.Dependencies.MustGetImpl<IService>());
        Assert.True(child.Dependencies.Contains<Service>());

        // Exact-type lookups do not match by interface, and a miss is null or an exception.
        Assert.False(child.Dependencies.Contains<OtherService>());
        Assert.Null(child.Dependencies.Get<OtherService>());
        Assert.Throws<MissingDependencyException>(() => child.Dependencies.MustGet<OtherService>());
        Assert.False(root.Dependencies.TryGetImpl<IComparable>(out _));
    }

    [Fact]
    public void AddRejectsASecondObjectOfTheSameTypeAndRemoveNeedsOne()
    {
        var node = new SimpleDependencyNode();
        node.Dependencies.Add(new Service());

        Assert.Throws<ArgumentException>(() => node.Dependencies.Add(new Service()));
        node.Dependencies.RemoveImpl<IService>();
        Assert.Throws<MissingDependencyException>(() => node.Dependencies.Remove<Service>());
        Assert.Throws<InvalidOperationException>(() => new DependencyContainer(node));
    }

    [Fact]
    public void DrawablesReadTheirParentsContainerThroughAReadOnlyProxy()
    {
        var parent = new ContainerDrawable();
        var child = new CompositeDrawable();
        var grandchild = new Sprite(null);
        parent.Add(child);
        child.Add(grandchild);
        parent.Dependencies.Add(new Service());

        Assert.IsType<ProxyDependencyContainer>(grandchild.Dependencies);
        Assert.NotNull(grandchild.Dependencies.Get<Service>());
        Assert.Throws<InvalidOperationException>(() => grandchild.Dependencies.Add(new OtherService()));
        Assert.Throws<InvalidOperationException>(() => new Sprite(null).Dependencies);
    }

    // Holds its own container, as the root drawable holds the game's.
    private class ContainerDrawable : CompositeDrawable
    {
        private readonly SimpleDependencyNode _node = new();

        public override IDependencyContainer Dependencies => _node.Dependencies;
    }
}
