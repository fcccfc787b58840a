namespace GeckoEngine.Dependencies.Containers;

public class DependencyContainer : IDependencyContainer
{
    readonly IStoresDependencyContainer _owner;

    readonly List<object> _objects = [];

    public DependencyContainer(IStoresDependencyContainer owner)
    {
        if (owner.Dependencies != null!)
            throw new InvalidOperationException("The owner already has a container defined.");

        _owner = owner;
    }

    static bool ListContainsObject<T>(List<object> list, out T? obj) where T : class
    {
        //
        // Using == and !=, operator overrides are not preserved because they're strictly compile-time
        // Use FirstOrDefault (with a null default) to check if the instance in the list us null,
        // and get an instance of the instance at the same time!
        //
        var instance = list.FirstOrDefault(o => o.GetType() == typeof(T));

        if (instance == null)
        {
            obj = null;
            return false;
        }

        obj = (T)instance;
        return true;
    }

    static bool ListContainsObject(List<object> list, Type type) =>
        list.Any(o => o.GetType() == type);

    static bool ListContainsImpl<T>(List<object> list, out T? obj)
    {
        var instance = list.FirstOrDefault(o => o.GetType().IsAssignableTo(typeof(T)));

        if (instance == null)
        {
            obj = default;
            return false;
        }

        obj = (T)instance;
        return true;
    }

    static bool ListContainsImpl(List<object> list, Type type) =>
        list.Any(o => o.GetType().IsAssignableTo(type));

    public T? Get<T>() where T : class
    {
        //
        // Can we find it in the dependency container?
        //
        if (ListContainsObject(_objects, out T? obj)) return obj;

        //
        // Ok, nope. What about the dependency container's parent?
        //
        return _owner?.ParentDependencyContainer?.Dependencies.Get<T>();
    }

    public bool Contains<T>() where T : class
    {
        //
        // Can we find it in the dependency container?
        //
        if (ListContainsObject(_objects, typeof(T))) return true;

        //
        // Ok, nope. What about the dependency container's parent?
        //
        return _owner?.ParentDependencyContainer?.Dependencies.Contains<T>() == true;
    }

    public bool TryGetImpl<T>(out T? impl)
    {
        //
        // Can we find it in the dependency container?
        //
        if (ListContainsImpl(_objects, out impl))
            return true;

        //
        // Ok, nope. What about the dependency container's parent?
        //
        var parentDependency = _owner?.ParentDependencyContainer?.Dependencies;
        if (parentDependency == null)
        {
            impl = default;
            return false;
        }
        return parentDependency.TryGetImpl(out impl);
    }

    public bool ContainsImpl<T>()
    {
        if (ListContainsImpl(_objects, typeof(T)))
            return true;

        return _owner?.ParentDependencyContainer?.Dependencies.ContainsImpl<T>() == true;
    }

    public virtual void Add(object obj)
    {
        var type = obj.GetType();

        if (!type.IsClass)
            throw new ArgumentException("The object must be a class.");

        if (ListContainsObject(_objects, type))
            throw new ArgumentException("Dependency of type " + type.Name + " is already satisfied by this container.");

        _objects.Add(obj);
    }

    public void Remove<T>() where T : class
    {
        //
        // FirstOrDefault is used so we grab the actual instance of the item in the list, which we can then remove.
        //
        var instance = _objects.FirstOrDefault(o => o.GetType() == typeof(T));

        if (instance == null)
            throw new MissingDependencyException(typeof(T));

        _objects.Remove(instance);
    }

    public void RemoveImpl<T>()
    {
        var instance = _objects.FirstOrDefault(o => o.GetType().IsAssignableTo(typeof(T)));

        if (instance == null)
            throw new MissingDependencyException(typeof(T));

        _objects.Remove(instance);
    }
}
