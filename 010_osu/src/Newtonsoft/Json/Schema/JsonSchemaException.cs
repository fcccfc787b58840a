/*
 * Reports a JSON schema validation failure and can also carry where in the input it happened. The
 * public constructors follow the usual exception set and leave the location at its defaults, so
 * LineNumber and LinePosition read 0 and Path reads null. Only the internal constructor fills the
 * location in. The class is sealed and serializable, and it is hidden from COM.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Newtonsoft.Json.Schema
{
    /// <summary>
    /// The exception thrown when an error occurs during JSON schema validation.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public sealed class JsonSchemaException : JsonException
    {
        /// <summary>
        /// Line of the failing input. It is set once, by the internal constructor, and read through
        /// LineNumber.
        /// </summary>
        private readonly int _lineNumber;
        /// <summary>
        /// Position within that line. It stays 0 unless the internal constructor supplied a value.
        /// </summary>
        private readonly int _linePosition;
        /// <summary>
        /// Path of the failing element in the JSON. It stays null unless the internal constructor
        /// supplied one.
        /// </summary>
        private readonly string _path;

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSchemaException"/> class.
        /// </summary>
        public JsonSchemaException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSchemaException"/> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public JsonSchemaException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSchemaException"/> class
        /// with a specified error message and a reference to the inner exception that is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public JsonSchemaException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Only this constructor records a location, and it is internal, so code outside the
        /// assembly can't build an exception that carries a position. The message and inner
        /// exception go to the base exactly as in the public two-argument constructor.
        /// </summary>
        internal JsonSchemaException(string message, Exception innerException, string path, int lineNumber, int linePosition) : base(message, innerException)
        {
            _path = path;
            _lineNumber = lineNumber;
            _linePosition = linePosition;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JsonSchemaException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        public JsonSchemaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Gets the line number indicating where the error occurred.
        /// </summary>
        /// <value>The line number indicating where the error occurred.</value>
        public int LineNumber => _lineNumber;

        /// <summary>
        /// Gets the line position indicating where the error occurred.
        /// </summary>
        /// <value>The line position indicating where the error occurred.</value>
        public int LinePosition => _linePosition;

        /// <summary>
        /// Gets the path to the JSON where the error occurred.
        /// </summary>
        /// <value>The path to the JSON where the error occurred.</value>
        public string Path => _path;
    }
}
