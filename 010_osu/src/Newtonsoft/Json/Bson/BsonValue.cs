/*
 * Wraps a BSON scalar as a token that pairs a raw object value with its BsonType, exposed through
 * Value and the overridden Type. Booleans reuse two shared instances, True and False, since the
 * private constructor blocks making others.
 */
using System;

namespace Newtonsoft.Json.Bson
{
    internal class BsonValue : BsonToken
    {
        private object _value;
        private BsonType _type;

        public BsonValue(object value, BsonType type)
        {
            _value = value;
            _type = type;
        }

        public object Value
        {
            get { return _value; }
        }

        public override BsonType Type
        {
            get { return _type; }
        }
    }

    // ReSharper disable InconsistentNaming
    internal sealed class BsonBoolean : BsonValue
    {
        private BsonBoolean(bool value) : base(value, BsonType.Boolean)
        {
        }

        public static readonly BsonBoolean False = new BsonBoolean(false);
        public static readonly BsonBoolean True = new BsonBoolean(true);
    }
    // ReSharper restore InconsistentNaming
}
