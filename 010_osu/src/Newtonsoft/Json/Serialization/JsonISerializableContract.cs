using System;
using System.Runtime.Serialization;

#if NET20
using Newtonsoft.Json.Utilities.LinqBridge;
#else
#endif

namespace Newtonsoft.Json.Serialization
{
    /// <summary>
    /// Contract details for a <see cref="System.Type"/> used by the <see cref="JsonSerializer"/>.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public sealed class JsonISerializableContract : JsonContainerContract
    {
        private ObjectConstructor<object> _isSerializableCreator;

        /// <summary>
        /// Gets or sets the ISerializable object constructor.
        /// </summary>
        /// <value>The ISerializable object constructor.</value>
        public ObjectConstructor<object> ISerializableCreator
        {
            get { return _isSerializableCreator; }
            set { _isSerializableCreator = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonISerializableContract"/> class.
        /// </summary>
        /// <param name="underlyingType">The underlying type for the contract.</param>
        public JsonISerializableContract(Type underlyingType)
            : base(underlyingType)
        {
            ContractType = JsonContractType.Serializable;
        }
    }
}
