/*
 * Numeric logging levels ordered from LOG_OFF at 0 up to LOG_VERBOSE at 4, so that levels can be
 * compared by size.
 */
using System;

namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// Constants for logging levels
    /// </summary>
    public abstract class IClickToCall_LogLevel
    {
        public const UInt16 LOG_OFF = 0;
        public const UInt16 LOG_ERROR = 1;
        public const UInt16 LOG_WARNING = 2;
        public const UInt16 LOG_INFO = 3;
        public const UInt16 LOG_VERBOSE = 4;
    }
}
