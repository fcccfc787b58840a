/*
 * Fetches an embedded Effect resource by key from ResourceStore as bytes, accepting either a byte
 * array or an unmanaged stream. The result is then zero-padded to a multiple of 4 bytes. A missing
 * key or any other object type yields null. FromXnbOrRawEffectResource builds on this and hands
 * the bytes to XnbEffectExtractor.
 */
using System;
using System.IO;
using mellerio;

namespace osu.Graphics.DirectX11
{
    /// <summary>Loads embedded Effect resources from the main assembly ResourceManager.</summary>
    internal static class Dx11EffectResource
    {
        /// <summary>Raw Effect blob from <c>mellerio.ResourceStore</c>, padded to a multiple of 4 bytes.</summary>
        internal static byte[] FromResource(string resourceKey)
        {
            object o = ResourceStore.ResourceManager.GetObject(resourceKey);
            if (o == null)
                return null;

            byte[] rented = null;
            if (o is byte[] b)
                rented = b;
            else if (o is UnmanagedMemoryStream s)
            {
                using (s)
                {
                    int len = (int)s.Length;
                    rented = new byte[len];
                    int total = 0;
                    // Read may return fewer bytes than asked, so it loops until the full length is
                    // read or the stream reports end with 0.
                    while (total < len)
                    {
                        int r = s.Read(rented, total, len - total);
                        if (r == 0)
                            break;
                        total += r;
                    }
                    // If the stream ended early, the buffer is trimmed to the bytes actually read.
                    if (total != len)
                    {
                        var exact = new byte[total];
                        Buffer.BlockCopy(rented, 0, exact, 0, total);
                        rented = exact;
                    }
                }
            }

            if (rented == null)
                return null;

            // Pad the length to a multiple of 4 with zeros.
            if ((rented.Length & 3) != 0)
            {
                // Rounds up to the next multiple of 4: a length of 10 gives (13) & ~3 = 12, with
                // the two extra bytes left zero.
                byte[] padded = new byte[(rented.Length + 3) & ~3];
                Buffer.BlockCopy(rented, 0, padded, 0, rented.Length);
                rented = padded;
            }

            return rented;
        }

        /// <summary>Loads the resource and extracts the Effect bytes through XnbEffectExtractor.</summary>
        internal static byte[] FromXnbOrRawEffectResource(string resourceKey)
        {
            byte[] raw = FromResource(resourceKey);
            // An empty or missing resource returns null before the extractor is reached.
            if (raw == null || raw.Length == 0)
                return null;

            return XnbEffectExtractor.ExtractEffectBytes(raw);
        }
    }
}
