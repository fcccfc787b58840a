using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Serialization
{
	/// <summary>
	/// Contract details for a <see cref="System.Type"/> used by the <see cref="JsonSerializer"/>.
	/// </summary>
	[ComVisible(false)]
	public class JsonPrimitiveContract : JsonContract
	{
	    private static readonly Dictionary<Type, ReadType> ReadTypeMap = new Dictionary<Type, ReadType>
	                                                                     {
	                                                                         {typeof(byte[]), ReadType.ReadAsBytes},
	                                                                         {typeof(byte), ReadType.ReadAsInt32},
	                                                                         {typeof(short), ReadType.ReadAsInt32},
	                                                                         {typeof(int), ReadType.ReadAsInt32},
	                                                                         {typeof(decimal), ReadType.ReadAsDecimal},
	                                                                         {typeof(bool), ReadType.ReadAsBoolean},
	                                                                         {typeof(string), ReadType.ReadAsString},
	                                                                         {typeof(DateTime), ReadType.ReadAsDateTime},
#if !PocketPC && !NET20
	                                                                         {
	                                                                             typeof(DateTimeOffset),
	                                                                             ReadType.ReadAsDateTimeOffset
	                                                                         },
#endif
	                                                                         {typeof(float), ReadType.ReadAsDouble},
	                                                                         {typeof(double), ReadType.ReadAsDouble},
	                                                                         {typeof(long), ReadType.ReadAsInt64}
	                                                                     };

	    internal PrimitiveTypeCode TypeCode { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonPrimitiveContract"/> class.
		/// </summary>
		/// <param name="underlyingType">The underlying type for the contract.</param>
		public JsonPrimitiveContract(Type underlyingType)
			: base(underlyingType)
		{
			ContractType = JsonContractType.Primitive;

			TypeCode = ConvertUtils.GetTypeCode(underlyingType);

			IsReadOnlyOrFixedSize = true;

            ReadType readType;
            if (ReadTypeMap.TryGetValue(NonNullableUnderlyingType, out readType))
                InternalReadType = readType;
		}
	}
}
