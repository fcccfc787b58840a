#if !LEGACY
using System;

namespace Newtonsoft.Json.Bson
{
    internal sealed class BsonRegex : BsonToken
    {
        public BsonRegex(string pattern, string options)
        {
            Pattern = new BsonString(pattern, false);
            Options = new BsonString(options, false);
        }

        public BsonString Pattern { get; set; }
        public BsonString Options { get; set; }

        public override BsonType Type
        {
            get { return BsonType.Regex; }
        }
    }
}
#endif
