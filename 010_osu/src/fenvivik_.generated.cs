/*
 * Builds getters, setters, invokers and constructors that go through reflection on every call.
 * Each method checks its argument with Guard and returns a lambda that captures the member;
 * GetInstance returns a single shared instance.
 */
using System;
using System.Reflection;

internal sealed class ReflectionDelegateFactory : DelegateFactory
{
    private static readonly ReflectionDelegateFactory Default;

    static ReflectionDelegateFactory() { Default = new ReflectionDelegateFactory(); }

    internal static DelegateFactory GetInstance() { return Default; }

    public override Action<T, object> CreateSetter<T>(PropertyInfo p)
    {
      Guard.ArgumentNotNull(p, Resources.GetString(1644577382));
      return (t, v) => p.SetValue(t, v, null);
    }

    public override Action<T, object> CreateSetter<T>(FieldInfo f)
    {
      Guard.ArgumentNotNull(f, Resources.GetString(1644577348));
      return (t, v) => f.SetValue(t, v);
    }

    /// <summary>
    /// A constructor is invoked to create a new object; any other method is invoked with a null
    /// target.
    /// </summary>
    public override Invoker<object> CreateInvoker(MethodBase m)
    {
      MethodBase mRef = m;
      Guard.ArgumentNotNull(mRef, Resources.GetString(1644577694));
      ConstructorInfo ctor = mRef as ConstructorInfo;
      if (ctor != null)
        return new Invoker<object>(ctor.Invoke);
      return new Invoker<object>(p => mRef.Invoke(null, p));
    }

    public override GenericInvoker<T, object> CreateTypedInvoker<T>(MethodBase m)
    {
      MethodBase mRef = m;
      Guard.ArgumentNotNull(mRef, Resources.GetString(1644577694));
      // For constructors the target argument is ignored; for methods it is passed as the instance.
      if (mRef is ConstructorInfo ctor)
        return (t, p) => ctor.Invoke(p);
      return (t, p) => mRef.Invoke(t, p);
    }

    public override Func<T> CreateConstructor<T>(Type type)
    {
      Type typeRef = type;
      Guard.ArgumentNotNull(typeRef, Resources.GetString(1644562472));
      // Value types are created through Activator.CreateInstance, while other types call the
      // constructor found by ReflectionHelper.
      if (TypeHelper.IsValueType(typeRef))
      {
        return () => (T) Activator.CreateInstance(typeRef);
      }
      // The constructor is looked up once, when the delegate is built, rather than on each call.
      ConstructorInfo emptyCtor = ReflectionHelper.GetDefaultConstructor(typeRef, true);
      return () => (T) emptyCtor.Invoke(null);
    }

    public override Func<T, object> CreateGetter<T>(PropertyInfo p)
    {
      PropertyInfo pRef = p;
      Guard.ArgumentNotNull(pRef, Resources.GetString(1644577382));
      return (t) => pRef.GetValue(t, null);
    }

    public override Func<T, object> CreateGetter<T>(FieldInfo f)
    {
      FieldInfo fRef = f;
      Guard.ArgumentNotNull(fRef, Resources.GetString(1644577348));
      return (t) => fRef.GetValue(t);
    }
}
