using System.Security.Cryptography;

namespace GeckoNet.Common;

// Small local replacements for the BCL members this library calls that net48 lacks.
internal static class Net48Compat
{
    [ThreadStatic] private static Random _random;

    public static void Write(this Stream stream, byte[] buffer) => stream.Write(buffer, 0, buffer.Length);

    public static void ReadExactly(this Stream stream, byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            int read = stream.Read(buffer, offset, count);
            if (read <= 0)
                throw new EndOfStreamException();
            offset += read;
            count -= read;
        }
    }

    public static bool IsAssignableTo(this Type type, Type targetType) => targetType.IsAssignableFrom(type);

    extension(Random)
    {
        public static Random Shared => _random ??= new Random(Guid.NewGuid().GetHashCode());
    }

    extension(SHA1)
    {
        public static byte[] HashData(byte[] source)
        {
            using SHA1 sha1 = SHA1.Create();
            return sha1.ComputeHash(source);
        }
    }
}
