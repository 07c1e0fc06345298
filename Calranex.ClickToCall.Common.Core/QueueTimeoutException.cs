using System;
using System.Collections.Generic;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// Exception thrown when the queue blocks too long
    /// </summary>
    public class QueueTimeoutException : Exception
    {
        /// <summary>
        /// Always carries this fixed message; no constructor accepts a message or an inner
        /// exception.
        /// </summary>
        public QueueTimeoutException() : base("Queue method timed out on wait.")
        {
        }
    }
}
