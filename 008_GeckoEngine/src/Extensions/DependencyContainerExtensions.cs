using GeckoEngine.Dependencies;
using GeckoEngine.Dependencies.Containers;

namespace GeckoEngine.Extensions;

public static class DependencyContainerExtensions
{
    /// <summary>
    ///     Gets a dependency from the container, or throws if not found.
    /// </summary>
    public static T MustGet<T>(this IDependencyContainer container) where T : class
    {
        var dependency = container.Get<T>();

        if (dependency == null) throw new MissingDependencyException(typeof(T));

        return dependency;
    }

    /// <summary>
    ///     Gets any object that can be casted to type T from the container, or throws if not found.
    /// </summary>
    public static T MustGetImpl<T>(this IDependencyContainer container)
    {
        if (!container.TryGetImpl<T>(out var dependency)) throw new MissingDependencyException(typeof(T));

        return dependency;
    }

    /// <summary>
    ///     Checks for the existence of an object in the container with an exact type match, and throws if not found.
    /// </summary>
    public static void MustContain<T>(this IDependencyContainer container) where T : class
    {
        if (!container.Contains<T>()) throw new MissingDependencyException(typeof(T));
    }

    /// <summary>
    ///     Checks for the existence of an object in the container that can be casted to type T, and throws if not found.
    /// </summary>
    public static void MustContainImpl<T>(this IDependencyContainer container)
    {
        if (!container.ContainsImpl<T>()) throw new MissingDependencyException(typeof(T));
    }
}
