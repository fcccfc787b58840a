/*
 * Exposes an object's dependency container and the parent container that lookups fall back to when
 * they miss.
 */
using GeckoEngine.Dependencies.Containers;

namespace GeckoEngine.Dependencies;

public interface IStoresDependencyContainer
{
    IDependencyContainer Dependencies { get; }

    IStoresDependencyContainer? ParentDependencyContainer { get; }
}
