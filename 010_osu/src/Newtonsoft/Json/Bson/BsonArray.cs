/*
 * Represents a BSON array as an ordered list of child tokens: Add appends a token and sets this
 * array as its parent, and both enumerators yield the children in the order they were added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
	internal sealed partial class BsonArray : BsonToken, IEnumerable<BsonToken>, IEnumerable
	{
		/// <summary>
		/// Created once in the constructor and never replaced, so every Add and every enumeration
		/// use the same list.
		/// </summary>
		private readonly List<BsonToken> _children;

		public override BsonType Type
		{
			get
			{
				return BsonType.Array;
			}
		}
	
		public BsonArray()
		{
			this._children = new List<BsonToken>();
		}
		public void Add(BsonToken token)
		{
			this._children.Add(token);
			token.Parent = this;
		}
		public IEnumerator<BsonToken> GetEnumerator()
		{
			return this._children.GetEnumerator();
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
