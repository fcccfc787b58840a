/*
 * A BSON document node that holds named child tokens in insertion order. Add wraps each name in a
 * BsonString and sets the child's Parent to this object. Enumeration yields the properties in the
 * order they were added, and a repeated name is kept as a separate entry rather than replacing the
 * earlier one.
 */
using System.Collections.Generic;

using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
    internal sealed class BsonObject : BsonToken, IEnumerable<BsonProperty>
    {
        private readonly List<BsonProperty> _children;

        public BsonObject()
        {
            _children = new List<BsonProperty>();
        }

        public void Add(string name, BsonToken token)
        {
            _children.Add(new BsonProperty { Name = new BsonString(name, false), Value = token });
            token.Parent = this;
        }

        public override BsonType Type
        {
            get { return BsonType.Object; }
        }

        public IEnumerator<BsonProperty> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
