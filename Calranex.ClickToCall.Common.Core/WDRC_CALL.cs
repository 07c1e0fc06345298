/*
 * Numeric result codes for placing a call. Zero is success and each nonzero value names one
 * failure, so the numbers must stay exactly as they are to match what they translate.
 */
namespace Calranex.ClickToCall.Common.Core
{
    // Translate results from WDCallWin2000.dll
    public enum WDRC_CALL
    {
        SUCCESS = 0,
        CALL_FAILURE_ERROR = 1,
        AUTH_ERROR = 2,
        NO_AUTH_PROXY_RIGHTS = 3,
        DIRECTORY_ERROR = 4,
        NO_DEVICE_OR_PARAMS_ERROR = 5,
        SERVICE_UNAVAILABLE = 6,
        DESTINATION_NOT_REACHED = 7,
        SERVICE_ERROR = 8,
        SERVICE_OVERLOADED = 9,
        WS_EXCEPTION = 10,
    };
}
