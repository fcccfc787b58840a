/*
 * Builds the factory's delegates from plain reflection: each Create method checks its argument
 * with Guard and returns a lambda that runs the matching Invoke, Activator, GetValue or SetValue
 * call each time it is invoked. One shared instance is made in the static constructor and handed
 * out by GetInstance.
 */
using System;
using System.Reflection;

internal sealed partial class ReflectionProvider : ReflectionDelegateFactory
{
    public ReflectionProvider()
    {
    }

    static ReflectionProvider()
    {
        Instance = new ReflectionProvider();
    }

    internal static ReflectionDelegateFactory GetInstance()
    {
        return Instance;
    }

    public override Invoker<object> CreateInvoker(MethodBase method)
    {
        Guard.NotNull(method, StringTable.Get(326041467));
        ConstructorInfo constructor = method as ConstructorInfo;
        if (constructor != null)
            return new Invoker<object>(args => constructor.Invoke(args));
        // Other methods are invoked with a null target, which suits static methods.
        return new Invoker<object>(args => method.Invoke(null, args));
    }

    public override TypedInvoker<T, object> CreateTypedInvoker<T>(MethodBase method)
    {
        Guard.NotNull(method, StringTable.Get(326041467));
        ConstructorInfo constructor = method as ConstructorInfo;
        if (constructor != null)
            return new TypedInvoker<T, object>((target, args) => constructor.Invoke(args));
        // Here the typed target becomes the instance for normal methods, while constructors still
        // ignore it.
        return new TypedInvoker<T, object>((target, args) => method.Invoke((object)target, args));
    }

    public override Func<T> CreateDefaultConstructor<T>(Type type)
    {
        Guard.NotNull(type, StringTable.Get(326025130));
        // Value types go through Activator, which can create them without a declared parameterless
        // constructor.
        if (TypeInfoHelper.IsValueType(type))
            return new Func<T>(() => (T)Activator.CreateInstance(type));
        // The constructor is looked up once here, and each call of the delegate only invokes it.
        ConstructorInfo constructor = ConstructorFactory.GetDefaultConstructor(type, true);
        return new Func<T>(() => (T)constructor.Invoke((object[])null));
    }

    public override Func<T, object> CreatePropertyGetter<T>(PropertyInfo prop)
    {
        PropertyInfo item = prop;
        Guard.NotNull(item, StringTable.Get(326041443));
        return new Func<T, object>(instance => item.GetValue((object)instance, (object[])null));
    }

    public override Func<T, object> CreateFieldGetter<T>(FieldInfo f)
    {
        FieldInfo item = f;
        Guard.NotNull(item, StringTable.Get(326041308));
        return new Func<T, object>(instance => item.GetValue((object)instance));
    }

    public override Action<T, object> CreateFieldSetter<T>(FieldInfo f)
    {
        FieldInfo i = f;
        Guard.NotNull(i, StringTable.Get(326041308));
        return new Action<T, object>((instance, value) => i.SetValue((object)instance, value));
    }

    public override Action<T, object> CreatePropertySetter<T>(PropertyInfo prop)
    {
        PropertyInfo i = prop;
        Guard.NotNull(i, StringTable.Get(326041443));
        // A null index array is passed, which suits properties that are not indexed.
        return new Action<T, object>((instance, val) => i.SetValue((object)instance, val, (object[])null));
    }
}
