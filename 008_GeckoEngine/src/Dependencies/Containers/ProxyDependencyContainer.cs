namespace GeckoEngine.Dependencies.Containers;

/// <summary>
///     An <see cref="IDependencyContainer"/> that proxies an existing <see cref="IDependencyContainer"/> in order to
///     disable modification of a Drawable's dependencies.
/// </summary>
public sealed class ProxyDependencyContainer : IDependencyContainer
{
    // Error output
    const string no_control_err = "You do not have control over this dependency container. To modify dependencies you must call CreateDependencyContainer.";

    readonly IDependencyContainer _target;

    /// <summary>
    /// Creates a new <see cref="ProxyDependencyContainer"/>
    /// </summary>
    /// <param name="target">The target container that this container proxies.</param>
    internal ProxyDependencyContainer(IDependencyContainer target)
    {
        // Don't create proxies to keep a smaller call stack
        if (target is ProxyDependencyContainer)
            throw new InvalidOperationException("Cannot proxy to a proxy.");

        _target = target;
    }

    public T? Get<T>() where T : class => _target.Get<T>();

    public bool Contains<T>() where T : class => _target.Contains<T>();

    public bool TryGetImpl<T>(out T? impl) => _target.TryGetImpl(out impl);

    public bool ContainsImpl<T>() => _target.ContainsImpl<T>();

    public void Add(object obj)
    {
        throw new InvalidOperationException(no_control_err);
    }

    public void Remove<T>() where T : class
    {
        throw new InvalidOperationException(no_control_err);
    }

    public void RemoveImpl<T>()
    {
        throw new InvalidOperationException(no_control_err);
    }
}
