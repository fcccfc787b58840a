#if !LEGACY
using System;

namespace Newtonsoft.Json.Bson
{
    internal sealed partial class BsonEmpty : BsonToken
    {
        private BsonEmpty(BsonType type)
        {
            _type = type;
        }

        internal static readonly BsonEmpty Null;
        internal static readonly BsonEmpty Undefined;

        static BsonEmpty()
        {
            Null = new BsonEmpty(BsonType.Null);
            Undefined = new BsonEmpty(BsonType.Undefined);
        }

        public override BsonType Type => _type;
    }
}
#endif
