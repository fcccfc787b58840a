/*
 * Holds one typed metadata attribute: an index, a name, a type tag and a boxed value whose runtime
 * type the constructor and the Value setter keep in step with the tag. The constructor converts
 * the incoming value for the tag, and the explicit operators check the tag before unboxing.
 * DisplayValue formats the value as text, and ToString2 pairs that text with the name. The int,
 * long, ushort and uint operators all go through the ulong operator, so they accept any of the
 * three integer tags.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

[SuppressUnmanagedCodeSecurity]
public sealed class WmMetadataAttribute
{
    // Methods
    [MethodImpl(MethodImplOptions.NoInlining)]
    public WmMetadataAttribute(int index, string stName, WmtAttributeType type, object pValue)
    {
        this.index = index;
        // Trailing NUL characters are removed from the name.
        this.name = stName.TrimEnd(new char[1]);
        this.attributeType = type;
        // Numeric, string and bool tags go through Convert, so e.g. a boxed int 5 is stored as
        // uint 5 for DWORD; binary and GUID values are cast directly and throw
        // InvalidCastException when pValue has another type.
        switch (type)
        {
            case WmtAttributeType.WMT_TYPE_DWORD:
                this.attributeValue = Convert.ToUInt32(pValue);
                return;

            case WmtAttributeType.WMT_TYPE_STRING:
                // String values are stored with surrounding whitespace trimmed.
                this.attributeValue = Convert.ToString(pValue).Trim();
                return;

            case WmtAttributeType.WMT_TYPE_BINARY:
                this.attributeValue = (byte[])pValue;
                return;

            case WmtAttributeType.WMT_TYPE_BOOL:
                this.attributeValue = Convert.ToBoolean(pValue);
                return;

            case WmtAttributeType.WMT_TYPE_QWORD:
                this.attributeValue = Convert.ToUInt64(pValue);
                return;

            case WmtAttributeType.WMT_TYPE_WORD:
                this.attributeValue = Convert.ToUInt16(pValue);
                return;

            case WmtAttributeType.WMT_TYPE_GUID:
                this.attributeValue = (Guid)pValue;
                return;
        }
        // Any tag outside the listed cases is rejected here.
        throw new ArgumentException(Module.bi<string>(-1961652112), Module.bj<string>(-1453667142));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string ToString2()
    {
        return string.Format(Module.bi<string>(-147237919), this.name, this.DisplayValue);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static explicit operator byte[](WmMetadataAttribute entry)
    {
        // Each explicit operator throws InvalidCastException on a tag mismatch instead of trying a
        // conversion.
        if (entry.attributeType != WmtAttributeType.WMT_TYPE_BINARY)
        {
            throw new InvalidCastException(Module.bj<string>(-265279575));
        }
        return (byte[])entry.attributeValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static explicit operator string(WmMetadataAttribute entry)
    {
        if (entry.attributeType != WmtAttributeType.WMT_TYPE_STRING)
        {
            throw new InvalidCastException(Module.bg<string>(-2126245047));
        }
        return (string)entry.attributeValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static explicit operator bool(WmMetadataAttribute entry)
    {
        if (entry.attributeType != WmtAttributeType.WMT_TYPE_BOOL)
        {
            throw new InvalidCastException(Module.bf<string>(1497975910));
        }
        return (bool)entry.attributeValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static explicit operator Guid(WmMetadataAttribute entry)
    {
        if (entry.attributeType != WmtAttributeType.WMT_TYPE_GUID)
        {
            throw new InvalidCastException(Module.bg<string>(-1317399252));
        }
        return (Guid)entry.attributeValue;
    }

    public static explicit operator int(WmMetadataAttribute entry)
    {
        // Narrowing from ulong is unchecked by default in C#, so high bits are dropped; e.g. a
        // QWORD of 0x1_0000_0005 gives 5 as uint, and values above int.MaxValue give negative
        // ints.
        return (int)(ulong)entry;
    }

    public static explicit operator long(WmMetadataAttribute entry)
    {
        return (long)(ulong)entry;
    }

    public static explicit operator ushort(WmMetadataAttribute entry)
    {
        return (ushort)(ulong)entry;
    }

    public static explicit operator uint(WmMetadataAttribute entry)
    {
        return (uint)(ulong)entry;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static explicit operator ulong(WmMetadataAttribute entry)
    {
        WmtAttributeType type = entry.attributeType;
        // WORD, DWORD and QWORD are accepted, and Convert.ToUInt64 widens a stored ushort or uint.
        if ((type != WmtAttributeType.WMT_TYPE_DWORD) && (type != WmtAttributeType.WMT_TYPE_QWORD) && (type != WmtAttributeType.WMT_TYPE_WORD))
        {
            throw new InvalidCastException(Module.bh<string>(-740518079));
        }
        return Convert.ToUInt64(entry.attributeValue);
    }

    // Properties
    public WmtAttributeType AttributeType
    {
        get
        {
            return this.attributeType;
        }
    }

    public int Index
    {
        get
        {
            return this.index;
        }
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public object Value
    {
        get
        {
            return this.attributeValue;
        }
        set
        {
            // The setter unboxes, so the runtime type must match the tag exactly: assigning a
            // boxed int to a DWORD attribute throws InvalidCastException because it needs a uint.
            // An unlisted tag leaves the value unchanged.
            switch (this.attributeType)
            {
                case WmtAttributeType.WMT_TYPE_DWORD:
                    this.attributeValue = (uint)value;
                    return;

                case WmtAttributeType.WMT_TYPE_STRING:
                    this.attributeValue = (string)value;
                    return;

                case WmtAttributeType.WMT_TYPE_BINARY:
                    this.attributeValue = (byte[])value;
                    return;

                case WmtAttributeType.WMT_TYPE_BOOL:
                    this.attributeValue = (bool)value;
                    return;

                case WmtAttributeType.WMT_TYPE_QWORD:
                    this.attributeValue = (ulong)value;
                    return;

                case WmtAttributeType.WMT_TYPE_WORD:
                    this.attributeValue = (ushort)value;
                    return;

                case WmtAttributeType.WMT_TYPE_GUID:
                    this.attributeValue = (Guid)value;
                    return;
            }
        }
    }

    public string DisplayValue
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            // These unboxing casts rely on the stored runtime type matching the tag.
            switch (this.attributeType)
            {
                case WmtAttributeType.WMT_TYPE_DWORD:
                    return ((uint)this.attributeValue).ToString();

                case WmtAttributeType.WMT_TYPE_STRING:
                    return (string)this.attributeValue;

                case WmtAttributeType.WMT_TYPE_BINARY:
                    {
                        // Binary data itself is not shown; only its byte count appears, between
                        // two fixed strings.
                        int length = ((byte[])this.attributeValue).Length;
                        return Module.bj<string>(1675056519) + length.ToString() + Module.bi<string>(-1982171574);
                    }
                case WmtAttributeType.WMT_TYPE_BOOL:
                    return ((bool)this.attributeValue).ToString();

                case WmtAttributeType.WMT_TYPE_QWORD:
                    return ((ulong)this.attributeValue).ToString();

                case WmtAttributeType.WMT_TYPE_WORD:
                    return ((ushort)this.attributeValue).ToString();

                case WmtAttributeType.WMT_TYPE_GUID:
                    return ((Guid)this.attributeValue).ToString();
            }
            return string.Empty;
        }
    }

    // Fields
    private int index;
    private string name;
    private WmtAttributeType attributeType;
    /// <summary>
    /// Boxed value whose runtime type follows attributeType.
    /// </summary>
    private object attributeValue;
}
