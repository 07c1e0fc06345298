namespace Calranex.ClickToCall.Common.Core
{
    /// <summary>
    /// Constants for ClickToCall
    /// </summary>
    public abstract class IClickToCall
    {
        // Default value for IpcPort
        public const ushort DefaultIpcPort = 9004;

        // Default value for CCMPort
        public const ushort DefaultCCMPort = 8443;

        // Default value for maximum ringtone timeout
        public const ushort DefaultMaxRingtoneLength = 20;

        // Default value for minimum ringtone timeout
        public const ushort DefaultMinRingtoneLength = 1;

        // Default value for color depth
        public const int DefaultColorDepth = 24;
    }
}
