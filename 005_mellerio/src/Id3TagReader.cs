/*
 * Parses an ID3v2 tag from a block of unmanaged memory and walks its frames one at a time. The
 * constructor checks a three-byte marker and reads the version, flags and syncsafe tag size from
 * the ten-byte header. It then copies header and body into a managed array and places a
 * MemoryStream just past any extended header. Callers loop on ReadNextFrame, read GetFrameId and
 * GetFrameValue after each true result, and call CloseStream when done. The major version stored
 * by the constructor decides ID width, size encoding and flag handling, and ReadFrameData turns
 * each frame body into a trimmed string or returns it raw.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

[SuppressUnmanagedCodeSecurity]
public class Id3TagReader
{
    // Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    public Id3TagReader(IntPtr data)
    {
        // Reads the first three bytes as an ANSI string and compares them with the returned value;
        // on a mismatch no stream is created, so ReadNextFrame returns false at once.
        if (Marshal.PtrToStringAnsi(data, 3) == Module.bi<string>(-1707105716))
        {
            // offset counts from the start of data, and the header bytes are read in a fixed
            // order: major version, revision, flags, then the four-byte size.
            this.offset += 3;
            this.majorVersion = Marshal.ReadByte(data, this.offset);
            this.offset++;
            this.revision = Marshal.ReadByte(data, this.offset);
            this.offset++;
            byte flags = Marshal.ReadByte(data, this.offset);
            this.offset++;
            // The size is syncsafe and excludes the ten header bytes; e.g. bytes 00 00 02 01 give
            // (2 << 7) | 1 = 257.
            int size = this.ReadSyncsafeInt32(data, this.offset);
            this.offset += 4;
            // Flag bit 0x40 marks an extended header right after the ten-byte header; it is
            // skipped, not parsed.
            bool hasExtendedHeader = (flags & 0x40) > 0;
            int extendedHeaderSize = 0;
            if (hasExtendedHeader)
            {
                if (this.majorVersion == 3)
                {
                    // Version 3 stores this size as a plain big-endian integer that leaves out its
                    // own four bytes, hence the +4; e.g. 00 00 00 06 gives 10, so frames start at
                    // 10 + 10 = 20.
                    extendedHeaderSize = ((Marshal.ReadByte(data, this.offset) << 0x18) | (Marshal.ReadByte(data, this.offset + 1) << 0x10) | (Marshal.ReadByte(data, this.offset + 2) << 8) | Marshal.ReadByte(data, this.offset + 3)) + 4;
                }
                else
                {
                    extendedHeaderSize = this.ReadSyncsafeInt32(data, this.offset);
                }
            }
            // The copy covers header plus declared body, so data must hold at least size + 10
            // readable bytes.
            this.tagData = new byte[size + 10];
            Marshal.Copy(data, this.tagData, 0, size + 10);
            this.stream = new MemoryStream(this.tagData);
            // Stream positions equal offsets in tagData, so the first frame is read right after
            // the header and any extended header.
            this.stream.Position = 10 + extendedHeaderSize;
            // tagSize is the body length alone; ReadNextFrame compares the stream position against
            // it to stop.
            this.tagSize = size;
        }
        else
        {
            // Without a tag, the reported version falls back to 3 and the revision to 0.
            this.majorVersion = this.defaultMajorVersion;
            this.revision = this.defaultRevision;
            this.stream = null;
        }
        this.frameId = null;
        this.frameValue = null;
    }

    public void CloseStream()
    {
        if (this.stream != null)
        {
            this.stream.Close();
        }
    }

    /// <summary>
    /// Maps the frame's leading encoding byte: 1 is UTF-16 little-endian, 2 UTF-16 big-endian, 3
    /// UTF-8; 0 and any other value use the code page passed to GetEncoding.
    /// </summary>
    private Encoding GetTextEncoding(byte textEncodingCode)
    {
        switch (textEncodingCode)
        {
            case 1:
                return Encoding.Unicode;

            case 2:
                return Encoding.BigEndianUnicode;

            case 3:
                return Encoding.UTF8;
        }
        return Encoding.GetEncoding(0x4e4);
    }

    public string GetFrameId()
    {
        return this.frameId;
    }

    public object GetFrameValue()
    {
        return this.frameValue;
    }

    /// <summary>
    /// Both stored results are cleared first, so after a false return GetFrameId and GetFrameValue
    /// give null.
    /// </summary>
    public bool ReadNextFrame()
    {
        this.frameId = null;
        this.frameValue = null;
        if (this.stream == null)
        {
            return false;
        }
        if (this.stream.Position > this.tagSize)
        {
            return false;
        }
        // ID, size, flags and data must be read in this order so that the stream ends on the next
        // frame header.
        this.frameId = this.ReadFrameId();
        int length = this.ReadFrameSize();
        // Only versions above 2 have two flag bytes; they are read to advance the stream and their
        // value is discarded.
        if (this.majorVersion > 2)
        {
            this.ReadFrameFlags();
        }
        // An empty frame yields an empty string without calling ReadFrameData.
        if (length == 0)
        {
            this.frameValue = string.Empty;
        }
        else
        {
            this.frameValue = this.ReadFrameData(length);
        }
        return true;
    }

    // Properties
    public byte MajorVersion
    {
        get
        {
            return this.majorVersion;
        }
    }

    public byte Revision
    {
        get
        {
            return this.revision;
        }
    }
    /// <summary>
    /// Reads the two flag bytes big-endian, e.g. 0x40 0x00 gives 0x4000.
    /// </summary>
    private short ReadFrameFlags()
    {
        int high = this.stream.ReadByte();
        int low = this.stream.ReadByte();
        return (short) ((high << 8) | low);
    }

    /// <summary>
    /// Version 2 IDs are three characters and later versions four; trailing NUL bytes are trimmed,
    /// so all-zero padding reads as an empty ID.
    /// </summary>
    private string ReadFrameId()
    {
        int count = 4;
        if (this.majorVersion == 2)
        {
            count = 3;
        }
        byte[] buffer = new byte[count];
        this.stream.Read(buffer, 0, count);
        return Encoding.ASCII.GetString(buffer, 0, count).TrimEnd(new char[1]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int ReadFrameSize()
    {
        // Size encoding follows the version: syncsafe in 4, plain 32-bit big-endian in 3, 24-bit
        // big-endian in 2; any other version throws NotSupportedException.
        if (this.majorVersion == 4)
        {
            return this.ReadSyncsafeInt32();
        }
        if (this.majorVersion == 3)
        {
            return this.ReadInt32();
        }
        if (this.majorVersion != 2)
        {
            throw new NotSupportedException(Module.bh<string>(-105474500));
        }
        return this.ReadInt24();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private object ReadFrameData(int length)
    {
        // The whole body is read before choosing a decoding by ID; the ID lists are tested before
        // the 'T' and 'W' prefix checks, so a listed ID never reaches those branches.
        byte[] buffer = new byte[length];
        this.stream.Read(buffer, 0, length);
        if ((this.frameId == Module.bj<string>(-1037772520)) || (this.frameId == Module.bj<string>(-397322638)) || (this.frameId == Module.bj<string>(-610805932)) || (this.frameId == Module.bf<string>(211359050)) || (this.frameId == Module.bi<string>(122194937)))
        {
            Encoding commentEncoding = this.GetTextEncoding(buffer[0]);
            // Byte 0 is the encoding; the text starts at index 4, past the encoding byte and the
            // three bytes after it.
            int index = 4;
            // With encoding 1 and more than six bytes, a byte-order mark at the text start
            // overrides the encoding and is skipped: FE FF selects big-endian, FF FE
            // little-endian.
            if ((buffer[0] == 1) && (length > 6))
            {
                if ((buffer[index] == 0xfe) && (buffer[index + 1] == 0xff))
                {
                    commentEncoding = Encoding.BigEndianUnicode;
                    index += 2;
                }
                else if ((buffer[index] == 0xff) && (buffer[index + 1] == 0xfe))
                {
                    commentEncoding = Encoding.Unicode;
                    index += 2;
                }
            }
            string comment = commentEncoding.GetString(buffer, index, length - index).TrimEnd(new char[1]);
            // Splitting on NUL keeps only the first two parts; e.g. "desc\0text" becomes "desc" +
            // separator + "text", while "\0text" becomes just "text".
            string[] commentParts = comment.Split(new char[1]);
            if ((commentParts != null) && (commentParts.Length > 1))
            {
                if (commentParts[0].Trim().Length > 0)
                {
                    comment = commentParts[0].Trim() + Module.bj<string>(-1251255814) + commentParts[1].Trim();
                }
                else
                {
                    comment = commentParts[1].Trim();
                }
            }
            return comment.Trim();
        }
        if ((this.frameId == Module.bi<string>(-795405883)) || (this.frameId == Module.bi<string>(-629642277)) || (this.frameId == Module.bh<string>(-785441557)) || (this.frameId == Module.bh<string>(-1470013027)))
        {
            // Same decoding as the branch above, except the text starts right after the encoding
            // byte and another separator joins the parts.
            Encoding valueEncoding = this.GetTextEncoding(buffer[0]);
            int valueStart = 1;
            if ((buffer[0] == 1) && (length > 6))
            {
                if ((buffer[valueStart] == 0xfe) && (buffer[valueStart + 1] == 0xff))
                {
                    valueEncoding = Encoding.BigEndianUnicode;
                    valueStart += 2;
                }
                else if ((buffer[valueStart] == 0xff) && (buffer[valueStart + 1] == 0xfe))
                {
                    valueEncoding = Encoding.Unicode;
                    valueStart += 2;
                }
            }
            string valueText = valueEncoding.GetString(buffer, valueStart, length - valueStart).TrimEnd(new char[1]);
            string[] valueParts = valueText.Split(new char[1]);
            if ((valueParts != null) && (valueParts.Length > 1))
            {
                if (valueParts[0].Trim().Length > 0)
                {
                    valueText = valueParts[0].Trim() + Module.bg<string>(579498578) + valueParts[1].Trim();
                }
                else
                {
                    valueText = valueParts[1].Trim();
                }
            }
            return valueText.Trim();
        }
        if (this.frameId[0] == 'T')
        {
            // Other 'T' IDs hold one text value: encoding byte, an optional byte-order mark at
            // bytes 1 and 2 when the frame is longer than three bytes, then the text.
            Encoding textEncoding = this.GetTextEncoding(buffer[0]);
            int textStart = 1;
            if ((buffer[0] == 1) && (length > 3))
            {
                if ((buffer[1] == 0xfe) && (buffer[2] == 0xff))
                {
                    textEncoding = Encoding.BigEndianUnicode;
                    textStart = 3;
                }
                else if ((buffer[1] == 0xff) && (buffer[2] == 0xfe))
                {
                    textEncoding = Encoding.Unicode;
                    textStart = 3;
                }
            }
            return textEncoding.GetString(buffer, textStart, length - textStart).TrimEnd(new char[1]).Trim();
        }
        if (this.frameId[0] == 'W')
        {
            // 'W' IDs are decoded as ASCII from byte 0, and only the part before the first NUL is
            // kept.
            string url = Encoding.ASCII.GetString(buffer, 0, length).TrimEnd(new char[1]).TrimEnd(new char[1]);
            string[] urlParts = url.Split(new char[1]);
            if ((urlParts != null) && (urlParts.Length > 1))
            {
                url = urlParts[0].Trim();
            }
            return url.Trim();
        }
        if ((((this.frameId == Module.bg<string>(-1034604236)) || (this.frameId == Module.bf<string>(-1328153414))) || (this.frameId == Module.bh<string>(771239859))) || (this.frameId == Module.bg<string>(-984845950)))
        {
            // These IDs are plain ASCII from byte 0 with no encoding byte and are joined like the
            // first branch when a NUL splits them.
            string asciiText = Encoding.ASCII.GetString(buffer, 0, length).TrimEnd(new char[1]);
            string[] asciiParts = asciiText.Split(new char[1]);
            if ((asciiParts != null) && (asciiParts.Length > 1))
            {
                if (asciiParts[0].Trim().Length > 0)
                {
                    asciiText = asciiParts[0].Trim() + Module.bj<string>(-1251255814) + asciiParts[1].Trim();
                }
                else
                {
                    asciiText = asciiParts[1].Trim();
                }
            }
            return asciiText.Trim();
        }
        // Unmatched frames return their raw bytes, so callers must check whether the value is a
        // string or a byte[].
        return buffer;
    }

    private int ReadInt24()
    {
        byte[] buffer = new byte[3];
        this.stream.Read(buffer, 0, 3);
        // Big-endian 24-bit value; e.g. 00 01 00 gives 256.
        return (((buffer[0] << 0x10) | (buffer[1] << 8)) | buffer[2]);
    }

    private int ReadInt32()
    {
        byte[] buffer = new byte[4];
        this.stream.Read(buffer, 0, 4);
        // Plain big-endian 32-bit value; a first byte of 0x80 or more gives a negative int.
        return (((((buffer[0] << 0x18) | (buffer[1] << 0x10)) | (buffer[2] << 8)) | buffer[3]));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int ReadSyncsafeInt32()
    {
        byte[] buffer = new byte[4];
        this.stream.Read(buffer, 0, 4);
        // Syncsafe bytes carry seven bits each, so any byte with its top bit set raises
        // FormatException; the largest result is 2^28 - 1.
        if (((((buffer[0] & 0x80) != 0) || ((buffer[1] & 0x80) != 0)) || ((buffer[2] & 0x80) != 0)) || ((buffer[3] & 0x80) != 0))
        {
            throw new FormatException(Module.bh<string>(-597903081));
        }
        return ((((buffer[0] << 0x15) | (buffer[1] << 14)) | (buffer[2] << 7)) | buffer[3]);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private int ReadSyncsafeInt32(IntPtr buffer, int nOffset)
    {
        // Same decoding as the stream overload, but reads unmanaged memory at nOffset without
        // moving the stream or the offset field.
        byte[] bytes = new byte[] {
            Marshal.ReadByte(buffer, nOffset), Marshal.ReadByte(buffer, (nOffset + 1)), Marshal.ReadByte(buffer, (nOffset + 2)), Marshal.ReadByte(buffer, (nOffset + 3))
         };
        if (((((bytes[0] & 0x80) != 0) || ((bytes[1] & 0x80) != 0)) || ((bytes[2] & 0x80) != 0)) || ((bytes[3] & 0x80) != 0))
        {
            throw new FormatException(Module.bh<string>(-597903081));
        }
        return ((((bytes[0] << 0x15) | (bytes[1] << 14)) | (bytes[2] << 7)) | bytes[3]);
    }

    // Fields
    private byte defaultRevision;
    private byte defaultMajorVersion = 3;
    private byte[] tagData;
    private string frameId;
    private object frameValue;
    private int tagSize;
    private byte revision;
    /// <summary>
    /// Used only while the constructor walks the header.
    /// </summary>
    private int offset;
    private Stream stream;
    private byte majorVersion;
}
