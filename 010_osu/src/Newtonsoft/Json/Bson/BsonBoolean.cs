#if !LEGACY
using System;

namespace Newtonsoft.Json.Bson
{
    internal sealed class BsonBoolean : BsonValue
    {
        private BsonBoolean(bool value)
            : base(value, BsonType.Boolean)
        {
        }

        internal static readonly BsonBoolean False;
        internal static readonly BsonBoolean True;

        static BsonBoolean()
        {
            False = new BsonBoolean(false);
            True = new BsonBoolean(true);
        }
    }
}
#endif
