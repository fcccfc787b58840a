/*
 * Type.IsAssignableTo, which .NET Framework lacks.
 */
namespace System
{
    internal static class TypeExtensions
    {
        public static bool IsAssignableTo(this Type type, Type target) => target != null && target.IsAssignableFrom(type);
    }
}
