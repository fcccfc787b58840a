/*
 * Carries the data for a closed connection: Code and Reason are read from the PayloadData given to
 * the constructor each time they are accessed, while WasClean returns the flag stored at
 * construction. Only code in this assembly can create instances.
 */
using System;

namespace WebSocketSharp
{
    /// <summary>
    /// Represents the event data for the <see cref="WebSocket.OnClose"/> event.
    /// </summary>
    /// <remarks>
    /// The <c>WebSocket.OnClose</c> event occurs when the WebSocket connection
    /// has been closed.
    /// If you would like to get the reason for the close, you should access
    /// the <see cref="Code"/> or <see cref="Reason"/> property.
    /// </remarks>
    public class CloseEventArgs : EventArgs
    {
        #region Private Fields

        /// <summary>
        /// Supplies both Code and Reason; nothing here replaces it after construction.
        /// </summary>
        private PayloadData _payloadData;
        private bool        _wasClean;

        #endregion

        #region Internal Constructors

        /// <summary>
        /// clean becomes WasClean as given, and payloadData backs the Code and Reason getters,
        /// which dereference it on every access.
        /// </summary>
        internal CloseEventArgs (
          PayloadData payloadData, bool clean
        )
        {
          _payloadData = payloadData;
          _wasClean = clean;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the status code for the close.
        /// </summary>
        /// <value>
        /// A <see cref="ushort"/> that represents the status code indicating
        /// the reason for the close.
        /// </value>
        public ushort Code {
          get {
            return _payloadData.Code;
          }
        }

        /// <summary>
        /// Gets the reason for the close.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> that represents the reason for the close.
        /// </value>
        public string Reason {
          get {
            return _payloadData.Reason;
          }
        }

        /// <summary>
        /// Gets a value indicating whether the connection has been closed
        /// cleanly.
        /// </summary>
        /// <value>
        /// <c>true</c> if the connection has been closed cleanly;
        /// otherwise, <c>false</c>.
        /// </value>
        public bool WasClean {
          get {
            return _wasClean;
          }
        }

        #endregion
  }
}
