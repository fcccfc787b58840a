/*
 * Holds a string value tagged with the BSON string type, a flag for whether its length is
 * included, and a byte count that stays settable after construction.
 */
using System;

namespace Newtonsoft.Json.Bson
{
    /// <summary>
    /// Represents a BSON string.
    /// </summary>
    internal sealed class BsonString : BsonValue
    {
        public int ByteCount { get; set; }

        public bool IncludeLength { get; }

        public BsonString(object value, bool includeLength) : base(value, BsonType.String)
        {
            IncludeLength = includeLength;
        }
    }
}
