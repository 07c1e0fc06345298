/*
 * Holds the resource names that Connect passes to ResourceManager.GetString, each formed by
 * appending a suffix to root.
 */
namespace MelroRa
{
    using Calranex.ClickToCall.Addins.Contacts;

    internal class ConnectResourceKey
    {
        /// <summary>
        /// Every key below is built from this value during static initialization, so CALL_CAPTION
        /// becomes "Connect.CALL_CAPTION". The keys are public static and not readonly, and
        /// assigning root later does not change the keys that were already built.
        /// </summary>
        public static string root = "Connect";


        public static string CALL_CAPTION = root + ".CALL_CAPTION";
        public static string CALL_WITH_EDIT_WITH_DOTS = root + ".CALL_WITH_EDIT_WITH_DOTS";
        public static string CALL_BUSINESS = root + ".CALL_BUSINESS";
        public static string CALL_BUSINESS_II = root + ".CALL_BUSINESS_II";
        public static string CALL_HOME = root + ".CALL_HOME";
        public static string CALL_HOME_II = root + ".CALL_HOME_II";
        public static string CALL_MOBILE = root + ".CALL_MOBILE";
        public static string CALL_COMPANY = root + ".CALL_COMPANY";
        public static string CALL_CAR = root + ".CALL_CAR";
        public static string CALL_ASSISTANT = root + ".CALL_ASSISTANT";
        public static string CALL_PRIMARY = root + ".CALL_PRIMARY";
        public static string CALL_CALLBACK = root + ".CALL_CALLBACK";
    };
}
