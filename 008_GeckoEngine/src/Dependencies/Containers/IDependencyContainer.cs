namespace GeckoEngine.Dependencies.Containers;

public interface IDependencyContainer
{
    /// <summary>
    ///     Gets a dependency by its exact type match, or null if no objects will satisfy the request.
    /// </summary>
    T? Get<T>() where T : class;

    /// <summary>
    ///     Checks whether an object with an exact type match exists.
    /// </summary>
    bool Contains<T>() where T : class;

    /// <summary>
    ///     Gets a dependency that is or derives from the specified interface.
    /// </summary>
    bool TryGetImpl<T>(out T? impl);

    /// <summary>
    ///     Checks whether an object that derives from the specified interface exists.
    /// </summary>
    bool ContainsImpl<T>();

    /// <summary>
    ///     Adds an object to the container.
    /// <para>
    ///     Will throw <see cref="ArgumentException"/> if:
    ///     <br/> • <c>obj</c> is not a class.
    ///     <br/> • An object with an exact type match already exists.
    /// </para>
    /// </summary>
    void Add(object obj);

    /// <summary>
    ///     Removes an object with an exact type match, or throws <see cref="MissingDependencyException"/>.
    /// </summary>
    void Remove<T>() where T : class;

    /// <summary>
    ///     Removes an object that derives from the specified interface, or throws <see cref="MissingDependencyException"/>.
    /// </summary>
    void RemoveImpl<T>();
}
