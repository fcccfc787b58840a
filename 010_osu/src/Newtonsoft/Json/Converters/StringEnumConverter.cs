/*
 * Converts enumeration values to JSON strings on write and back to enumeration values on read,
 * plugging into the serializer as a JsonConverter. The naming strategy field shapes the names
 * written and is also handed to the parse step, so both directions use the same rule. The integer
 * flag decides whether numeric values may pass in either direction. WriteJson falls back to the
 * raw number when no name matches; ReadJson accepts string or integer tokens and wraps any failure
 * in a serialization exception carrying the reader's position. CanConvert unwraps nullable types
 * so nullable enum members take the same path.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Converts an <see cref="Enum"/> to and from its name string value.
    /// </summary>
    [ComVisible(false)]
    public sealed class StringEnumConverter : JsonConverter
    {
        /// <summary>
        /// Null means names are written as declared; CamelCaseText and NamingStrategy both read and
        /// replace this one field, so setting either affects the other.
        /// </summary>
        private NamingStrategy _namingStrategy;
        /// <summary>
        /// Starts true, so numeric enum values are accepted unless a constructor or the property
        /// turns them off.
        /// </summary>
        private bool _allowIntegerValues = true;

        /// <summary>
        /// Gets or sets a value indicating whether the written enum text should be camel case.
        /// The default value is <c>false</c>.
        /// </summary>
        public bool CamelCaseText
        {
            // Reports true for any CamelCaseNamingStrategy, including one set through
            // NamingStrategy or a constructor.
            get { return _namingStrategy is CamelCaseNamingStrategy; }
            set
            {
                if (value)
                {
                    // An existing camel-case strategy instance is kept rather than replaced, so
                    // its settings survive repeated assignments of true.
                    if (!(_namingStrategy is CamelCaseNamingStrategy))
                        _namingStrategy = new CamelCaseNamingStrategy();
                }
                else
                {
                    // Only a camel-case strategy is cleared; any other custom strategy stays in
                    // place when false is assigned.
                    if (_namingStrategy is CamelCaseNamingStrategy)
                        _namingStrategy = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether integer values are allowed.
        /// The default value is <c>true</c>.
        /// </summary>
        public bool AllowIntegerValues
        {
            get { return _allowIntegerValues; }
            set { _allowIntegerValues = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        public StringEnumConverter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        /// <param name="camelCaseText"><c>true</c> if the written enum text should be camel case; otherwise, <c>false</c>.</param>
#pragma warning disable 618
        [Obsolete("StringEnumConverter(bool) is obsolete. Create a converter with StringEnumConverter(NamingStrategy, bool) instead.")]
        public StringEnumConverter(bool camelCaseText)
        {
            // False leaves the naming strategy null, so names are written exactly as declared.
            if (camelCaseText)
            {
                NamingStrategy = new CamelCaseNamingStrategy();
            }
        }
#pragma warning restore 618

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        /// <param name="namingStrategy">Used to set <see cref="StringEnumConverter.NamingStrategy"/>.</param>
        /// <param name="allowIntegerValues">If <c>true</c>, integers will serialize and deserialize normally; if <c>false</c> an error will be thrown.</param>
        public StringEnumConverter(NamingStrategy namingStrategy, bool allowIntegerValues = true)
        {
            // A null strategy is accepted and has the same effect as the parameterless constructor
            // for naming.
            NamingStrategy = namingStrategy;
            AllowIntegerValues = allowIntegerValues;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        /// <param name="namingStrategyType">The <see cref="NamingStrategy"/> <see cref="Type"/> to create.</param>
        /// <example>
        /// [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        /// </example>
        public StringEnumConverter(Type namingStrategyType)
        {
            // The type is checked before reflection is asked to build a strategy from it.
            ValidationUtils.ArgumentNotNull(namingStrategyType, "namingStrategyType");

            // The strategy is created from the given type through reflection; AllowIntegerValues
            // keeps its default of true.
            NamingStrategy = JsonTypeReflector.CreateNamingStrategyInstance(namingStrategyType, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        /// <param name="namingStrategyType">The <see cref="NamingStrategy"/> <see cref="Type"/> to create.</param>
        /// <param name="namingStrategyParameters">The constructor parameters for the <paramref name="namingStrategyType"/>.</param>
        /// <example>
        /// [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy), new object[0])]
        /// </example>
        public StringEnumConverter(Type namingStrategyType, object[] namingStrategyParameters)
        {
            ValidationUtils.ArgumentNotNull(namingStrategyType, "namingStrategyType");

            // The parameter array is forwarded to the strategy's constructor, as in the attribute
            // example above.
            NamingStrategy = JsonTypeReflector.CreateNamingStrategyInstance(namingStrategyType, namingStrategyParameters);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringEnumConverter"/> class.
        /// </summary>
        /// <param name="namingStrategyType">The <see cref="NamingStrategy"/> <see cref="Type"/> to create.</param>
        /// <param name="namingStrategyParameters">The constructor parameters for the <paramref name="namingStrategyType"/>.</param>
        /// <param name="allowIntegerValues">If <c>true</c>, integers will serialize and deserialize normally; if <c>false</c> an error will be thrown.</param>
        /// <example>
        /// [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy), new object[0], true)]
        /// </example>
        public StringEnumConverter(Type namingStrategyType, object[] namingStrategyParameters, bool allowIntegerValues)
        {
            ValidationUtils.ArgumentNotNull(namingStrategyType, "namingStrategyType");

            NamingStrategy = JsonTypeReflector.CreateNamingStrategyInstance(namingStrategyType, namingStrategyParameters);
            // Unlike the other type-based constructors, this one can also refuse integers.
            AllowIntegerValues = allowIntegerValues;
        }

        /// <summary>
        /// Gets or sets the naming strategy used to resolve how enum text is written.
        /// </summary>
        public NamingStrategy NamingStrategy
        {
            get { return _namingStrategy; }
            set { _namingStrategy = value; }
        }

        /// <summary>
        /// Writes the JSON representation of the object.
        /// </summary>
        /// <param name="writer">The <see cref="JsonWriter"/> to write to.</param>
        /// <param name="value">The value.</param>
        /// <param name="serializer">The calling serializer.</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value writes a JSON null, which ReadJson turns back into null for nullable
            // targets.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // The cast relies on the serializer routing only enum values here, which CanConvert
            // arranges.
            Enum e = (Enum)value;

            string enumName;
            // TryToString fails when the value has no matching name, such as a number outside the
            // declared members; the naming strategy is passed along to shape the name it returns.
            if (EnumUtils.TryToString(e.GetType(), value, _namingStrategy, out enumName))
            {
                writer.WriteValue(enumName);
            }
            else if (AllowIntegerValues)
            {
                // With integers allowed, an unnamed value is written as its underlying number
                // instead of failing.
                writer.WriteValue(value);
            }
            else
            {
                // Format "D" renders the enum value as its decimal number for the error message.
                string message = StringUtils.FormatWith("Integer value {0} is not allowed.", CultureInfo.InvariantCulture, e.ToString("D"));
                throw JsonSerializationException.Create(null, writer.ContainerPath, message, null);
            }
        }

        /// <summary>
        /// Reads the JSON representation of the object.
        /// </summary>
        /// <param name="reader">The <see cref="JsonReader"/> to read from.</param>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="existingValue">The existing value of object being read.</param>
        /// <param name="serializer">The calling serializer.</param>
        /// <returns>The object value.</returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A null token is valid only for Nullable<T> targets; plain enum targets fail here
            // before the type is unwrapped.
            if (reader.TokenType == JsonToken.Null)
            {
                if (!ReflectionUtils.IsNullableType(objectType))
                {
                    throw JsonSerializationException.Create(reader, "Cannot convert null value to {0}.".FormatWith(CultureInfo.InvariantCulture, objectType));
                }
                return null;
            }

            bool isNullable = ReflectionUtils.IsNullableType(objectType);
            // For a nullable target the underlying enum type is what gets parsed, so Nullable<T>
            // becomes T.
            Type t = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;

            try
            {
                if (reader.TokenType == JsonToken.String)
                {
                    string enumText = reader.Value.ToString();

                    // An empty string maps to null only for nullable targets; for plain enums it
                    // still goes to the parser.
                    if (enumText == string.Empty && isNullable)
                    {
                        return null;
                    }
                    else
                    {
                        // The inverse of AllowIntegerValues is passed to the parser, so the same
                        // integer rule governs numeric text inside a string.
                        return EnumUtils.ParseEnum(t, _namingStrategy, enumText, !AllowIntegerValues);
                    }
                }
                else if (reader.TokenType == JsonToken.Integer)
                {
                    // Integer tokens are refused before any conversion when integers are
                    // disallowed; the catch below then wraps this exception.
                    if (!AllowIntegerValues)
                        throw JsonSerializationException.Create(reader, "Integer value {0} is not allowed.".FormatWith(CultureInfo.InvariantCulture, reader.Value));

                    // Converts the reader's numeric value to the unwrapped enum type using
                    // invariant culture.
                    return ConvertUtils.ConvertOrCast(reader.Value, CultureInfo.InvariantCulture, t);
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including the integer refusal above, is rethrown
                // with the offending value and target type, keeping the original as the inner
                // exception.
                throw JsonSerializationException.Create(reader, "Error converting value {0} to type '{1}'.".FormatWith(CultureInfo.InvariantCulture, MiscellaneousUtils.ToString(reader.Value), objectType), ex);
            }

            // Reached only for tokens other than string or integer, such as a boolean or the start
            // of an object.
            throw JsonSerializationException.Create(reader, "Unexpected token {0} when parsing enum.".FormatWith(CultureInfo.InvariantCulture, reader.TokenType));
        }

        /// <summary>
        /// Determines whether this instance can convert the specified object type.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <returns>
        /// <c>true</c> if this instance can convert the specified object type; otherwise, <c>false</c>.
        /// </returns>
        public override bool CanConvert(Type objectType)
        {
            // Nullable targets are unwrapped first, so a nullable enum member also qualifies for
            // this converter.
            Type t = (ReflectionUtils.IsNullableType(objectType))
                ? Nullable.GetUnderlyingType(objectType)
                : objectType;

            return t.IsEnum();
        }
    }
}
