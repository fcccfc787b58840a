/*
 * Represents a BSON regex token as a pattern string and an options string, and always reports the
 * Regex type.
 */
using System;

namespace Newtonsoft.Json.Bson
{
    /// <summary>
    /// Represents a BSON regex.
    /// </summary>
    internal sealed class BsonRegex : BsonToken
    {
        public BsonString Pattern { get; set; }

        public BsonString Options { get; set; }
 
        public BsonRegex(string pattern, string options)
        {
            // Both parts are built with the include-length flag off.
            Pattern = new BsonString(pattern, false);
            Options = new BsonString(options, false);
        }

        public override BsonType Type
        {
            get { return BsonType.Regex; }
        }
    }
}
