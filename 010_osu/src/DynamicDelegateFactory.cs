/*
 * Generates small IL methods at runtime, via DynamicMethod, that create instances, call methods or
 * constructors, and read or write fields and properties without going through reflection on every
 * call. Each public Create method builds a name and a signature and gets a DynamicMethod from
 * CreateDynamicMethod, bound to the member's declaring type. It then hands that method's
 * ILGenerator to a matching Emit helper and wraps the finished method as a typed delegate. The
 * Emit helpers write the whole body, each ending with IlEmitter.spa, and keep no state between
 * calls, so one shared instance serves every caller.
 */
#pragma warning disable CS0067
#pragma warning disable CS0169
#pragma warning disable CS0649
#pragma warning disable CS8632

using System;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;

internal sealed partial class DynamicDelegateFactory : DelegateFactory
{
    public DynamicDelegateFactory()
    {
    }

    /// <summary>
    /// Creates the single shared instance stored in lib when the type is initialized.
    /// </summary>
    static DynamicDelegateFactory()
    {
        lib = new DynamicDelegateFactory();
    }

    /// <summary>
    /// Both branches pass true as the last argument, so the JIT skips visibility checks and the
    /// generated code may touch non-public members. When TypeHelper.quq(owner) holds, the method is
    /// attached to the owner's module instead of to the owner type.
    /// </summary>
    private static DynamicMethod CreateDynamicMethod(string name, Type returnType, Type[] parameterTypes, Type owner)
    {
        DynamicMethod dynamicMethod = !TypeHelper.quq(owner) ? new DynamicMethod(name, returnType, parameterTypes, owner, true) : new DynamicMethod(name, returnType, parameterTypes, owner.Module, true);
        return dynamicMethod;
    }

    /// <summary>
    /// The delegate takes one object[] of arguments in IL slot 0 and returns object. The method's
    /// ToString text serves only as the dynamic method's name.
    /// </summary>
    public override Invoker<object> CreateObjectInvoker(MethodBase method)
    {
        string name = method.ToString();
        Type returnType = typeof(object);
        Type[] parameterTypes = new Type[1];
        parameterTypes[0] = typeof(object[]);
        DynamicMethod dynamicMethod = CreateDynamicMethod(name, returnType, parameterTypes, method.DeclaringType);
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitMethodCall(method, generator, 0);
        return (Invoker<object>)dynamicMethod.CreateDelegate(typeof(Invoker<object>));
    }

    /// <summary>
    /// Unlike CreateObjectInvoker, the generated method takes an object as argument 0 and the
    /// argument array as argument 1, so EmitMethodCall reads the array from slot 1.
    /// </summary>
    public override GenericInvoker<T, object> CreateGenericInvoker<T>(MethodBase method)
    {
        string name = method.ToString();
        Type returnType = typeof(object);
        Type[] parameterTypes = new Type[2];
        parameterTypes[0] = typeof(object);
        parameterTypes[1] = typeof(object[]);
        DynamicMethod dynamicMethod = CreateDynamicMethod(name, returnType, parameterTypes, method.DeclaringType);
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitMethodCall(method, generator, 1);
        return (GenericInvoker<T, object>)dynamicMethod.CreateDelegate(typeof(GenericInvoker<T, object>));
    }

    /// <summary>
    /// Emits a body that checks the argument count, pushes each parameter value in order, calls the
    /// method or constructor and leaves one object to return. argsIndex is the IL slot holding the
    /// object[]. Locals are declared in the same order that localIndex counts them, so localIndex
    /// always equals the index of the next declared local.
    /// </summary>
    private void EmitMethodCall(MethodBase method, ILGenerator generator, int argsIndex)
    {
        Type parameterType;
        int i, localIndex;
        ParameterInfo[] parameters = method.GetParameters();
        Label argsOk = generator.DefineLabel();
        // Compares the array length with the parameter count at run time. A two-parameter method
        // called with three elements makes Beq fall through, so a TargetParameterCountException is
        // thrown before anything is invoked.
        generator.Emit(OpCodes.Ldarg, argsIndex);
        generator.Emit(OpCodes.Ldlen);
        generator.Emit(OpCodes.Ldc_I4, parameters.Length);
        generator.Emit(OpCodes.Beq, argsOk);
        generator.Emit(OpCodes.Newobj, typeof(TargetParameterCountException).GetConstructor(ReflectionHelper.wcy));
        generator.Emit(OpCodes.Throw);
        generator.MarkLabel(argsOk);
        // Constructors go through Newobj and static methods have no target, so IlEmitter.sov is
        // emitted only for instance methods, ahead of every argument.
        if (!method.IsConstructor && !method.IsStatic)
        {
            IlEmitter.sov(generator, method.DeclaringType);
        }

        localIndex = 0;
        ParameterInfo parameter;
        LocalBuilder localVariable;
        Label skipSettingDefault, finishedProcessingParameter, skipSettingNull, finishedNullParameter;
        Type returnType;
        for (i = 0; i < parameters.Length; i++)
        {
            parameter = parameters[i];
            parameterType = parameter.ParameterType;
            // A by-ref parameter needs an address, so a local of the element type is declared and
            // its address is pushed for the call. For a ref int parameter the local is an int and
            // Ldloca_S passes its address.
            if (parameterType.IsByRef)
            {
                parameterType = parameterType.GetElementType();
                localVariable = generator.DeclareLocal(parameterType);
                // Out parameters skip this block: their local keeps its default and no incoming
                // element is read.
                if (!parameter.IsOut)
                {
                    IlEmitter.sow(generator, argsIndex, i);
                    // The pushed value is tested with Brtrue_S. When it is null or zero, the local
                    // is set to the default of parameterType with Initobj. Otherwise IlEmitter.sow
                    // runs again, because Brtrue_S consumed the first value, and the result of
                    // IlEmitter.soy is stored in the local.
                    if (TypeHelper.qva(parameterType))
                    {
                        skipSettingDefault = generator.DefineLabel();
                        finishedProcessingParameter = generator.DefineLabel();
                        generator.Emit(OpCodes.Brtrue_S, skipSettingDefault);
                        generator.Emit(OpCodes.Ldloca_S, localVariable);
                        generator.Emit(OpCodes.Initobj, parameterType);
                        generator.Emit(OpCodes.Br_S, finishedProcessingParameter);
                        generator.MarkLabel(skipSettingDefault);
                        IlEmitter.sow(generator, argsIndex, i);
                        IlEmitter.soy(generator, parameterType);
                        generator.Emit(OpCodes.Stloc, localIndex);
                        generator.MarkLabel(finishedProcessingParameter);
                    }
                    else
                    {
                        IlEmitter.soy(generator, parameterType);
                        generator.Emit(OpCodes.Stloc, localIndex);
                    }
                }

                generator.Emit(OpCodes.Ldloca_S, localVariable);
                localIndex++;
            }
            else if (TypeHelper.qva(parameterType))
            {
                IlEmitter.sow(generator, argsIndex, i);
                skipSettingNull = generator.DefineLabel();
                finishedNullParameter = generator.DefineLabel();
                generator.Emit(OpCodes.Brtrue_S, skipSettingNull);
                LocalBuilder defaultValue = generator.DeclareLocal(parameterType);
                generator.Emit(OpCodes.Ldloca_S, defaultValue);
                generator.Emit(OpCodes.Initobj, parameterType);
                // localIndex equals the index of the defaultValue local declared just above, so
                // this loads that default.
                generator.Emit(OpCodes.Ldloc, localIndex);
                generator.Emit(OpCodes.Br_S, finishedNullParameter);
                generator.MarkLabel(skipSettingNull);
                IlEmitter.sow(generator, argsIndex, i);
                IlEmitter.soy(generator, parameterType);
                generator.MarkLabel(finishedNullParameter);
                // Counts the defaultValue local even when the non-null branch leaves it unused,
                // which keeps localIndex aligned with declaration order.
                localIndex++;
            }
            else
            {
                IlEmitter.sow(generator, argsIndex, i);
                IlEmitter.soy(generator, parameterType);
            }
        }

        // Newobj both allocates and runs the constructor, so constructors need no target on the
        // stack. Any other MethodBase is cast to MethodInfo, and that cast throws
        // InvalidCastException for other kinds.
        if (method.IsConstructor)
        {
            generator.Emit(OpCodes.Newobj, (ConstructorInfo)method);
        }
        else
        {
            IlEmitter.soz(generator, (MethodInfo)method);
        }

        // A constructor's result is the new instance, so its declaring type is treated as the
        // return type. Void methods push null so the object-returning delegate always has a value
        // to return.
        returnType = method.IsConstructor ? method.DeclaringType : ((MethodInfo)method).ReturnType;
        if (returnType != typeof(void))
        {
            IlEmitter.sox(generator, returnType);
        }
        else
        {
            generator.Emit(OpCodes.Ldnull);
        }

        IlEmitter.spa(generator);
    }

    /// <summary>
    /// The name joins a resource string with type.FullName. InitLocals guarantees that the
    /// value-type local used by EmitCreateInstance starts zeroed.
    /// </summary>
    public override Func<T> CreateFactory<T>(Type type)
    {
        DynamicMethod dynamicMethod = CreateDynamicMethod(Resources.goj(1644578814) + type.FullName, typeof(T), ReflectionHelper.wcy, type);
        dynamicMethod.InitLocals = true;
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitCreateInstance(type, generator);
        return (Func<T>)dynamicMethod.CreateDelegate(typeof(Func<T>));
    }

    private void EmitCreateInstance(Type type, ILGenerator generator)
    {
        // When TypeHelper.qva(type) holds, no constructor runs: local 0 is loaded and boxed, so
        // the result is the zero-initialized value.
        if (TypeHelper.qva(type))
        {
            generator.DeclareLocal(type);
            generator.Emit(OpCodes.Ldloc_0);
            generator.Emit(OpCodes.Box, type);
        }
        else
        {
            // Looks up a constructor of any visibility whose parameter types are
            // ReflectionHelper.wcy. Without one, an ArgumentException naming the type is thrown
            // while the delegate is being built, not when it is invoked.
            ConstructorInfo constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ReflectionHelper.wcy, null);
            if (constructor == null)
            {
                throw new ArgumentException(ResourceFormatter.lmp(Resources.goj(1644578763), CultureInfo.InvariantCulture, (object)type));
            }

            generator.Emit(OpCodes.Newobj, constructor);
        }

        IlEmitter.spa(generator);
    }

    public override Func<T, object> CreatePropertyGetter<T>(PropertyInfo propertyInfo)
    {
        string name = Resources.goj(1644578720) + propertyInfo.Name;
        Type returnType = typeof(object);
        Type[] parameterTypes = new Type[1];
        parameterTypes[0] = typeof(T);
        DynamicMethod dynamicMethod = CreateDynamicMethod(name, returnType, parameterTypes, propertyInfo.DeclaringType);
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitPropertyGetter(propertyInfo, generator);
        return (Func<T, object>)dynamicMethod.CreateDelegate(typeof(Func<T, object>));
    }

    /// <summary>
    /// GetGetMethod(true) also returns non-public getters. A property with no getter at all is
    /// rejected with an ArgumentException before any IL is emitted.
    /// </summary>
    private void EmitPropertyGetter(PropertyInfo propertyInfo, ILGenerator generator)
    {
        MethodInfo getMethod = propertyInfo.GetGetMethod(true);
        if (getMethod == null)
        {
            throw new ArgumentException(ResourceFormatter.lmp(Resources.goj(1644578750), CultureInfo.InvariantCulture, (object)propertyInfo.Name));
        }

        // Static getters take no instance, so the object argument is ignored for them.
        if (!getMethod.IsStatic)
        {
            IlEmitter.sov(generator, propertyInfo.DeclaringType);
        }

        IlEmitter.soz(generator, getMethod);
        IlEmitter.sox(generator, propertyInfo.PropertyType);
        IlEmitter.spa(generator);
    }

    public override Func<T, object> CreateFieldGetter<T>(FieldInfo fieldInfo)
    {
        // Literal (const) fields have no storage that Ldsfld could read. Their value is fetched
        // once through reflection, and the returned delegate ignores its argument and returns that
        // captured value.
        if (fieldInfo.IsLiteral)
        {
            object constant = fieldInfo.GetValue(null);
            Func<T, object> getter = new Func<T, object>(t => constant);
            return getter;
        }
        else
        {
            string name = Resources.goj(1644578720) + fieldInfo.Name;
            Type returnType = typeof(object);
            Type[] parameterTypes = new Type[1];
            parameterTypes[0] = typeof(T);
            DynamicMethod dynamicMethod = CreateDynamicMethod(name, returnType, parameterTypes, fieldInfo.DeclaringType);
            ILGenerator generator = dynamicMethod.GetILGenerator();
            EmitFieldGetter(fieldInfo, generator);
            return (Func<T, object>)dynamicMethod.CreateDelegate(typeof(Func<T, object>));
        }
    }

    /// <summary>
    /// Instance fields are read with Ldfld after IlEmitter.sov, and static fields with Ldsfld,
    /// which needs nothing on the stack. IlEmitter.sox then works on the field type before the
    /// return.
    /// </summary>
    private void EmitFieldGetter(FieldInfo fieldInfo, ILGenerator generator)
    {
        if (!fieldInfo.IsStatic)
        {
            IlEmitter.sov(generator, fieldInfo.DeclaringType);
            generator.Emit(OpCodes.Ldfld, fieldInfo);
        }
        else
        {
            generator.Emit(OpCodes.Ldsfld, fieldInfo);
        }

        IlEmitter.sox(generator, fieldInfo.FieldType);
        IlEmitter.spa(generator);
    }

    public override Action<T, object> CreateFieldSetter<T>(FieldInfo fieldInfo)
    {
        string name = Resources.goj(1644578411) + fieldInfo.Name;
        Type[] parameterTypes = new Type[2];
        parameterTypes[0] = typeof(T);
        parameterTypes[1] = typeof(object);
        // A null return type makes the dynamic method return void, matching Action<T, object>.
        DynamicMethod dynamicMethod = CreateDynamicMethod(name, null, parameterTypes, fieldInfo.DeclaringType);
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitFieldSetter(fieldInfo, generator);
        return (Action<T, object>)dynamicMethod.CreateDelegate(typeof(Action<T, object>));
    }

    /// <summary>
    /// Argument 1 carries the new value, and IlEmitter.soy is applied for the field type before
    /// Stfld or Stsfld. For instance fields IlEmitter.sov is emitted first, so the target sits
    /// beneath the value as Stfld requires.
    /// </summary>
    internal static void EmitFieldSetter(FieldInfo fieldInfo, ILGenerator generator)
    {
        if (!fieldInfo.IsStatic)
        {
            IlEmitter.sov(generator, fieldInfo.DeclaringType);
        }

        generator.Emit(OpCodes.Ldarg_1);
        IlEmitter.soy(generator, fieldInfo.FieldType);
        if (!fieldInfo.IsStatic)
        {
            generator.Emit(OpCodes.Stfld, fieldInfo);
        }
        else
        {
            generator.Emit(OpCodes.Stsfld, fieldInfo);
        }

        IlEmitter.spa(generator);
    }

    public override Action<T, object> CreatePropertySetter<T>(PropertyInfo propertyInfo)
    {
        string name = Resources.goj(1644578411) + propertyInfo.Name;
        Type[] parameterTypes = new Type[2];
        parameterTypes[0] = typeof(T);
        parameterTypes[1] = typeof(object);
        DynamicMethod dynamicMethod = CreateDynamicMethod(name, null, parameterTypes, propertyInfo.DeclaringType);
        ILGenerator generator = dynamicMethod.GetILGenerator();
        EmitPropertySetter(propertyInfo, generator);
        return (Action<T, object>)dynamicMethod.CreateDelegate(typeof(Action<T, object>));
    }

    /// <summary>
    /// GetSetMethod(true) also finds non-public setters. The stack is built as for a field store:
    /// the target (instance setters only) sits below the value left by IlEmitter.soy, and then
    /// IlEmitter.soz emits the setter call.
    /// </summary>
    internal static void EmitPropertySetter(PropertyInfo propertyInfo, ILGenerator generator)
    {
        MethodInfo setMethod = propertyInfo.GetSetMethod(true);
        if (!setMethod.IsStatic)
        {
            IlEmitter.sov(generator, propertyInfo.DeclaringType);
        }

        generator.Emit(OpCodes.Ldarg_1);
        IlEmitter.soy(generator, propertyInfo.PropertyType);
        IlEmitter.soz(generator, setMethod);
        IlEmitter.spa(generator);
    }
}
