/*
 * Integer keys name the message parameters: 1000 to 1004 for dialing and 1005 for log text, which
 * keeps them clear of the message codes 100 to 106. A second class holds the string values defined
 * for client types.
 */
namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// This class defines parameters for ClickToCall.
    /// </summary>
    public abstract class IClickToCall_Params
    {
        #region Dialing parameters
        public const int CLIENT_TYPE = 1000;
        public const int REQUEST_TIME = 1001;
        public const int PHONE_NUMBER = 1002;
        public const int PHONE_NUMBER_TYPE = 1003;
        public const int CONTACT_NAME = 1004;
        #endregion

        #region LOG parameters
        /// <summary>
        /// Numbering continues on from the dialing block, so every parameter key is distinct.
        /// </summary>
        public const int MESSAGE = 1005;
        #endregion
    }

    /// <summary>
    /// Defines parameters for client types 
    /// </summary>
    public abstract class IClickToCall_ClientType
    {
        public const string UNSPECIFIED = "unspecified";
        public const string OUTLOOK = "outook";
        public const string SMARTTAG = "smart_tag";
        public const string INTERNET_EXPLORER = "internet_explorer";
        public const string FIREFOX = "firefox";
        public const string LOTUS_NOTES = "lotus_notes";
    }
}
