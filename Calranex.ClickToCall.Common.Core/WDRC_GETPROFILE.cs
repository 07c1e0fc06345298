/*
 * Result codes for a profile lookup. Shared names do not share numbers with WDRC_CALL:
 * SERVICE_UNAVAILABLE is 5 here and 6 there.
 */
namespace Calranex.ClickToCall.Common.Core
{
    // Translates results from GetPhoneList.asmx
    public enum WDRC_GETPROFILE
    {
        SUCCESS = 0,
        NO_DEVICE = 1,
        AUTH_ERROR = 2,
        NO_AUTH_PROXY_RIGHTS = 3,
        DIRECTORY_ERROR = 4,
        SERVICE_UNAVAILABLE = 5,
        SERVICE_OVERLOADED = 6,
        WS_EXCEPTION = 7,
    };
}
