using System;
using System.Runtime.Serialization;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// Exception thrown when there's a general configuration error.
    /// </summary>
    [Serializable]
    public class ConfigurationException : Exception
    {
        /// <summary>
        /// Used only by the parameterless constructor.
        /// </summary>
        private const string DEFAULT_ERROR = "A configuration-related error has ocurred";

        /// <summary>
        /// Constructor, uses default error message.
        /// </summary>
        public ConfigurationException() : base(DEFAULT_ERROR) {}

        /// <summary>
        /// Constructor. Allows the exception to be thrown with custom message.
        /// </summary>
        /// <param name="message"></param>
        public ConfigurationException(string message)
            : base(message)
        { }

        /// <summary>
        /// Constructor. Allows the exception to be thrown with custom message.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="inner"></param>
        public ConfigurationException(string message, Exception inner)
            : base(message, inner)
        { }

        /// <summary>
        /// Serializable exceptions need this constructor so the runtime can rebuild them after
        /// serialization, e.g. across an AppDomain or remoting boundary.
        /// </summary>
        public ConfigurationException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
