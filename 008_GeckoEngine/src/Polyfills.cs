/*
 * Members of newer .NET versions that the engine calls, written for .NET Framework 4.8.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace GeckoEngine;

internal static class Polyfills
{
    public static bool IsAssignableTo(this Type type, Type? targetType) => targetType?.IsAssignableFrom(type) ?? false;

    extension(OperatingSystem)
    {
        public static bool IsWindows() => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static bool IsAndroid() => false;
    }

    extension(Environment)
    {
        public static string? ProcessPath => Process.GetCurrentProcess().MainModule?.FileName;
    }

    extension(Marshal)
    {
        public static unsafe string? PtrToStringUTF8(nint ptr)
        {
            if (ptr == 0)
                return null;

            byte* bytes = (byte*)ptr;
            int length = 0;
            while (bytes[length] != 0)
                length++;

            return Encoding.UTF8.GetString(bytes, length);
        }
    }

    extension(float)
    {
        public static float DegreesToRadians(float degrees) => degrees * (float)(Math.PI / 180);
    }
}
