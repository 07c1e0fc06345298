namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// This class defines all the messages supported by ClickToCall.
    /// </summary>
    public abstract class IClickToCall_Messages
    {
        // The only message that the plugin can send, which is in response to a message from the Clicktocall application
        public const int ACTION_ACK = 100;

        // New outbound call
        public const int NEW_CALL = 101;

        // Add a speed dial
        public const int ADD_SPEEDDIAL = 102;

        // Add a new contact
        public const int ADD_CONTACT = 103;

        // Go to Settings page
        public const int SHOW_SETTINGS = 104;

        // Show the AboutBox
        public const int SHOW_ABOUTBOX = 105;

        // Log a message
        public const int LOG = 106;
    }
}
