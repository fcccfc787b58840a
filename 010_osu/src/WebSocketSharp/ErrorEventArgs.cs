/*
 * Holds an error message and an optional exception, both fixed at construction and exposed
 * read-only; instances can be created only inside this assembly.
 */
using System;

namespace WebSocketSharp
{
    /// <summary>
    /// Represents the event data for the <see cref="WebSocket.OnError"/> event.
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        #region Private Fields

        private Exception _exception;
        private string    _message;

        #endregion

        #region Internal Constructors

        /// <summary>
        /// The message-only form chains to the two-argument constructor with a null exception, so
        /// Exception then returns null.
        /// </summary>
        internal ErrorEventArgs (
          string message
        ) : this (message, null)
        {
        }

        internal ErrorEventArgs (
          string message,
          Exception exception
        )
        {
          // Both values are stored as given with no checks, so Message can also be null.
          _message = message;
          _exception = exception;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the exception that caused the error.
        /// </summary>
        /// <value>
        /// An <see cref="System.Exception"/> instance that caused the error,
        /// or <see langword="null"/> if the error is not due to an exception.
        /// </value>
        public Exception Exception {
          get {
            return _exception;
          }
        }

        /// <summary>
        /// Gets the error message.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> that represents the error message.
        /// </value>
        public string Message {
          get {
            return _message;
          }
        }

        #endregion
    }
}
