#if !LEGACY
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Bson
{
    internal sealed class BsonArray : BsonToken, IEnumerable<BsonToken>
    {
        private readonly List<BsonToken> _children;

        public BsonArray()
        {
            _children = new List<BsonToken>();
        }

        public void Add(BsonToken token)
        {
            _children.Add(token);
            token.Parent = this;
        }

        public override BsonType Type
        {
            get { return BsonType.Array; }
        }

        public IEnumerator<BsonToken> GetEnumerator()
        {
            return _children.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
#endif
