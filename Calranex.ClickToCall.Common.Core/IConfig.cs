/*
 * Two shared enums for configuration code. Status runs from Unspecified at 0 to Enabled_Stopped at
 * 4, and Result runs from ArgumentError at 0 to NotImplemented at 6. So default(Result) is
 * ArgumentError, and Success is 2.
 */
namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// IConfig is the base for ClickToCall configuration
    /// </summary>
    public abstract class IConfig
    {
        public enum Status
        {
            Unspecified = 0,
            Disabled,
            Disabled_Error,
            Enabled_Running,
            Enabled_Stopped
        }

        public enum Result
        {
            ArgumentError = 0,
            Failure,
            Success,
            ServerError,
            NotFound,
            NotAuthorized,
            NotImplemented
        }
    }
}
