/*
 * Provides two shared value-less BSON tokens, Null and Undefined, built once by the static
 * constructor through the private constructor.
 */
using System;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Bson
{
	internal sealed partial class BsonEmpty : BsonToken
	{
		private BsonEmpty(BsonType type)
		{
			this._type = type;
		}
		public override BsonType Type
		{
			get
			{
				return this._type;
			}
		}
		static BsonEmpty()
		{
			BsonEmpty.Null = new BsonEmpty(BsonType.Null);
			BsonEmpty.Undefined = new BsonEmpty(BsonType.Undefined);
		}
	}
}
