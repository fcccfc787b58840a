/*
 * Returns raw effect bytecode from either a bare effect blob or an uncompressed XNB container.
 * Null or empty input gives null. Input shorter than 4 bytes, or not starting with "XNB", is
 * returned as the same array. An XNB header is parsed to check that the selected type reader's
 * name contains "EffectReader". Then a 32-bit length is read and exactly that many of the
 * following bytes are returned.
 */
using System;
using System.IO;

namespace osu.Graphics.DirectX11
{
    internal static class XnbEffectExtractor
    {
        internal static byte[] ExtractEffectBytes(byte[] xnbOrEffectBytes)
        {
            if (xnbOrEffectBytes == null || xnbOrEffectBytes.Length == 0)
                return null;

            if (xnbOrEffectBytes.Length < 4 ||
                xnbOrEffectBytes[0] != 'X' ||
                xnbOrEffectBytes[1] != 'N' ||
                xnbOrEffectBytes[2] != 'B')
            {
                return xnbOrEffectBytes;
            }

            using (MemoryStream ms = new MemoryStream(xnbOrEffectBytes))
            using (BinaryReader br = new BinaryReader(ms))
            {
                byte m = br.ReadByte();
                byte n = br.ReadByte();
                byte b = br.ReadByte();

                if (m != 'X' || n != 'N' || b != 'B')
                    return xnbOrEffectBytes;

                // Two header bytes are skipped, the flag byte is kept, and the 32-bit value after
                // it is skipped.
                br.ReadByte();
                br.ReadByte();
                byte flag = br.ReadByte();
                br.ReadInt32();

                // When bit 0x40 is set, the call throws instead of returning compressed data.
                if ((flag & 0x40) != 0)
                    throw new NotSupportedException("Compressed XNB effects are not supported yet.");

                int readerCount = Read7BitEncodedInt(br);
                string[] readers = new string[readerCount];

                // Each type reader entry is a length-prefixed string followed by a 32-bit value,
                // which is skipped.
                for (int i = 0; i < readerCount; i++)
                {
                    readers[i] = br.ReadString();
                    br.ReadInt32();
                }

                Read7BitEncodedInt(br);
                // The first 7-bit value is discarded. The second, minus one, selects the reader.
                // Zero or less returns null, and a result outside the reader list throws.
                int sharedResourceCount = Read7BitEncodedInt(br);

                if (sharedResourceCount <= 0)
                    return null;

                int primaryIndex = sharedResourceCount - 1;

                if (primaryIndex < 0 || primaryIndex >= readers.Length)
                    throw new InvalidDataException("Invalid XNB reader index.");

                string primaryReader = readers[primaryIndex];

                if (primaryReader.IndexOf("EffectReader", StringComparison.OrdinalIgnoreCase) < 0)
                    throw new InvalidDataException("XNB is not an Effect. Reader was: " + primaryReader);

                int effectLength = br.ReadInt32();

                // The length must be positive and fit within the bytes left in the stream, so
                // `ReadBytes` never returns a short array.
                if (effectLength <= 0 || effectLength > ms.Length - ms.Position)
                    throw new InvalidDataException("Invalid effect bytecode length in XNB.");

                return br.ReadBytes(effectLength);
            }
        }

        /// <summary>
        /// Reads a little-endian base-128 integer: each byte adds its low 7 bits, and a set high
        /// bit means another byte follows. For example, 0x96 0x01 gives 0x16 + (1 &lt;&lt; 7) =
        /// 150. A sixth byte throws.
        /// </summary>
        private static int Read7BitEncodedInt(BinaryReader br)
        {
            int value = 0;
            int shift = 0;
            byte b;

            do
            {
                if (shift == 5 * 7)
                    throw new FormatException("Invalid 7-bit encoded integer.");

                b = br.ReadByte();
                value |= (b & 0x7F) << shift;
                shift += 7;
            }
            while ((b & 0x80) != 0);

            return value;
        }
    }
}
