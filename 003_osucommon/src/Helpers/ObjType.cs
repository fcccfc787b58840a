/*
 * One-byte tags naming a value's kind: null, bool, each integer width, char, string, floating
 * types, decimal, DateTime, byte or char arrays, or otherType.
 */
namespace osu_common.Helpers
{
    internal enum ObjType : byte
    {
        nullType,
        boolType,
        byteType,
        uint16Type,
        uint32Type,
        uint64Type,
        sbyteType,
        int16Type,
        int32Type,
        int64Type,
        charType,
        stringType,
        singleType,
        doubleType,
        decimalType,
        dateTimeType,
        byteArrayType,
        charArrayType,
        otherType
    };
}
