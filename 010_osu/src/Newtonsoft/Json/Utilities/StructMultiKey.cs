/*
 * Compares this pair-of-values key with any object by checking its type, then delegating to the
 * typed Equals overload.
 */
using System;

namespace Newtonsoft.Json.Utilities
{
    internal readonly partial struct StructMultiKey<T1, T2> : IEquatable<StructMultiKey<T1, T2>>
    {
        public readonly T1 Value1;
        public readonly T2 Value2;

        public override bool Equals(object obj) =>
            obj is StructMultiKey<T1, T2> other && Equals(other);
    }
}
