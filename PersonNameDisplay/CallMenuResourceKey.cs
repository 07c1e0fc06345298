/*
 * Builds the lookup keys for the call menu's text: each joins the "CallMenu" root, a dot and the
 * entry name, so CALL_HOME becomes "CallMenu.CALL_HOME".
 */
namespace PersonNameDisplay
{
    class CallMenuResourceKey
    {
        /// <summary>
        /// Static initializers run in the order written, so root must stay above the keys; placed
        /// below them, every key would be built from null and start with just the dot.
        /// </summary>
        public static string root = "CallMenu";

        public static string ENTRY_PREFIX = root + ".ENTRY_PREFIX";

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
        public static string CALL_OTHER = root + ".CALL_OTHER";

        public static string EDIT_WITH_CALL_WITH_DOTS = root + ".EDIT_WITH_CALL_WITH_DOTS";
        public static string MENU_TITLE = root + ".MENU_TITLE";
    }
}
