/*
 * A sealed, serializable exception that carries only a message and an optional inner exception;
 * the last constructor rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Amib.Threading
{
    [Serializable]
    public sealed class QueueRejectedException : Exception
    {
        public QueueRejectedException()
        {}

        public QueueRejectedException(String message) 
            : base(message)
        {}

        public QueueRejectedException(String message, Exception e) 
            : base(message, e)
        {}

        public QueueRejectedException(SerializationInfo si, StreamingContext sc) 
            : base(si, sc)
        {}
    }
}
