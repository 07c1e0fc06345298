/*
 * Defines the fixed text keys for a preferences form and an edit-alias dialog as public static
 * strings. Most keys are the prefix in root followed by a dot and the field's own name, so TITLE
 * holds "PreferencesForm.TITLE". Nothing here changes at run time: every value is built once when
 * the type is first used, in the order the fields are written. The last four keys use their own
 * "EditAlias" prefix.
 */
using System;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// The class can be created, but its members are all static, so an instance gives no access to
    /// any key; read them through the type name instead.
    /// </summary>
    class PreferencesResourceKeys
    {
        /// <summary>
        /// The constructor is empty because instances hold no state.
        /// </summary>
        public PreferencesResourceKeys()
        {
        }
        /// <summary>
        /// root must stay above every field that reads it, because static field initializers run in
        /// textual order. If it were moved below TITLE, TITLE would be built from the still-null
        /// root and become ".TITLE". Since null + ".TITLE" gives ".TITLE", there would be no
        /// exception to reveal the mistake.
        /// </summary>
        public static string root = "PreferencesForm";
        /// <summary>
        /// The keys are built once from root, not recomputed when read. If code later assigns root
        /// = "X", TITLE still holds "PreferencesForm.TITLE". The fields are not readonly, so any
        /// code can still overwrite a single key directly.
        /// </summary>
        public static string TITLE = root + ".TITLE";
        public static string BANNER_TITLE = root + ".BANNER_TITLE";
        public static string GROUP_USER_INFO = root + ".GROUP_USER_INFO";
        public static string USER_NAME = root + ".USER_NAME";
        public static string PASSWORD = root + ".PASSWORD";
        public static string GROUP_CCM_INFO = root + ".GROUP_CCM_INFO";
        public static string SERVER_ADDRESS = root + ".SERVER_ADDRESS";
        public static string TOOLTIP_QUERY_CCM = root + ".TOOLTIP_QUERY_CCM";
        public static string GROUP_PHONE_INFO = root + ".GROUP_PHONE_INFO";
        public static string DESCRIPTION = root + ".DESCRIPTION";
        public static string PHONE_TYPE = root + ".PHONE_TYPE";
        public static string DIRECTORY_NUMBER = root + ".DIRECTORY_NUMBER";
        public static string TOOLTIP_QUERY_DEVICE = root + ".TOOLTIP_QUERY_DEVICE";
        public static string OK = root + ".OK";
        public static string CANCEL = root + ".CANCEL";
        public static string HELP = root + ".HELP";
        public static string REQUIREMENTS_ERROR = root + ".REQUIREMENTS_ERROR";
        public static string CLICK_CALL_TITLE = root + ".CLICK_CALL_TITLE";
        /// <summary>
        /// String and string name the same type, System.String. The using System directive at the
        /// top is what lets the shorter name String resolve here.
        /// </summary>
        public static String PREFERENCES_DIAL_PLAN_TIP = root + ".PREFERENCES_DIAL_PLAN_TIP";
        public static String PREFERENCES_WD_SERVICE = root + ".PREFERENCES_WD_SERVICE";
        public static String PREFERENCES_CUCM_INPUT_TIP = root + ".PREFERENCES_CUCM_INPUT_TIP";
        public static String PREFERENCES_PASSWORD_INPUT_TIP = root + ".PREFERENCES_PASSWORD_INPUT_TIP";
        public static String PREFERENCES_USER_NAME_INPUT = root + ".PREFERENCES_USER_NAME_INPUT";
        public static String PREFERENCES_SAVE_BUTTON = root + ".PREFERENCES_SAVE_BUTTON";
        public static String PREFERENCES_CANCEL_BUTTON = root + ".PREFERENCES_CANCEL_BUTTON";
        public static String PREFERENCES_HELP_BUTTON = root + ".PREFERENCES_HELP_BUTTON";
        public static String PREFERENCES_ACCOUNT_INFORMATION_TIP = root + ".PREFERENCES_ACCOUNT_INFORMATION_TIP";
        public static String PREFERENCES_SERVICE_LOCATION_CKBOX = root + ".PREFERENCES_SERVICE_LOCATION_CKBOX";
        public static String PREFERENCE_CCMCIP_SERVICE_LABEL = root + ".PREFERENCE_CCMCIP_SERVICE_LABEL";
        public static String PREFERENCE_LOGIN_LABEL = root + ".PREFERENCE_LOGIN_LABEL";
        public static String PREFERENCES_MORE_OPTIONS_BUTTON = root + ".PREFERENCES_MORE_OPTIONS_BUTTON";
        public static String PREFERENCES_PHONES_LABEL = root + ".PREFERENCES_PHONES_LABEL";
        public static String PREFERENCES_EM_LABEL = root + ".PREFERENCES_EM_LABEL";
        public static String PREFERENCES_PHONE_SELECTION_TIP = root + ".PREFERENCES_PHONE_SELECTION_TIP";
        public static String PREFERENCES_PHONE_TYPE_TABLE_HEADER = root + ".PREFERENCES_PHONE_TYPE_TABLE_HEADER";
        public static String PREFERENCES_DEVICE_NAME_TABLE_HEADER = root + ".PREFERENCES_DEVICE_NAME_TABLE_HEADER";
        public static String PREFERENCES_PHONE_NAME_TABLE_HEADER = root + ".PREFERENCES_PHONE_NAME_TABLE_HEADER";
        public static String PREFERENCES_PHONE_NUMBER_TABLE_HEADER = root + ".PREFERENCES_PHONE_NUMBER_TABLE_HEADER";
        public static String PREFERENCES_PHONE_ALIAS_TABLE_HEADER = root + ".PREFERENCES_PHONE_ALIAS_TABLE_HEADER";
        public static String PREFERENCES_DIAL_RULES_TAB_HEADER = root + ".PREFERENCES_DIAL_RULES_TAB_HEADER";
        public static String PREFERENCES_INTERNATIONAL_LABEL = root + ".PREFERENCES_INTERNATIONAL_LABEL";
        public static String PREFERENCES_FOR_OUTSIDE_LINE_LABEL = root + ".PREFERENCES_FOR_OUTSIDE_LINE_LABEL";
        /// <summary>
        /// The key text copies the field name letter for letter, including "INTERNATON". Any stored
        /// text entry for this key must be spelled the same way, or it will not match.
        /// </summary>
        public static String PREFERENCES_INTERNATON_CONFIG_TIP = root + ".PREFERENCES_INTERNATON_CONFIG_TIP";
        public static String PREFERENCES_REPLACE_INTERNATIONAL_PLUS_LABEL = root + ".PREFERENCES_REPLACE_INTERNATIONAL_PLUS_LABEL";
        public static String PREFERENCES_DIAL_LABEL = root + ".PREFERENCES_DIAL_LABEL";
        public static String PREFERENCES_INTERNATIONAL_DIAL_RULES = root + ".PREFERENCES_INTERNATIONAL_DIAL_RULES";
        public static String PREFERENCES_PHONE_TABLE_HEADER_LABEL = root + ".PREFERENCES_PHONE_TABLE_HEADER_LABEL";
        public static String PREFERENCES_SCREEN_TITLE = root + ".PREFERENCES_SCREEN_TITLE";
        public static String PREFERENCES_LESS_BUTTON = root + ".PREFERENCES_LESS_BUTTON";
        public static String PREFERENCES_MORE_BUTTON = root + ".PREFERENCES_MORE_BUTTON";
        public static String PREFERENCES_INTERNATIONAL_DIALING_CODE = root + ".PREFERENCES_INTERNATIONAL_DIALING_CODE";
        public static String PREFERENCES_TABLE_SELECT_PHONE = root + ".PREFERENCES_TABLE_SELECT_PHONE";
        public static String PREFERENCES_TABLE_EDIT_ALIAS = root + ".PREFERENCES_TABLE_EDIT_ALIAS";
        public static String PREFERENCES_TABLE_EDIT_ALIAS_BUTTON = root + ".PREFERENCES_TABLE_EDIT_ALIAS_BUTTON";
        public static String IP_COMMUNICATOR_PHONE_TYPE = root + ".IP_COMMUNICATOR_PHONE_TYPE";
        public static String UPC_COMMUNICATOR_PHONE_TYPE = root + ".UPC_COMMUNICATOR_PHONE_TYPE";

        /// <summary>
        /// These four keys are written out in full rather than built from root, so they stay
        /// "EditAlias.…" even if root is changed. For example, EDIT_ALIAS_OK is always
        /// "EditAlias.EDIT_ALIAS_OK".
        /// </summary>
        public static String EDIT_ALIAS_OK = "EditAlias.EDIT_ALIAS_OK";
        public static String EDIT_ALIAS_CANCEL = "EditAlias.EDIT_ALIAS_CANCEL";
        public static String EDIT_ALIAS_ENTER_ALIAS = "EditAlias.EDIT_ALIAS_ENTER_ALIAS";
        public static String EDIT_ALIAS_TITLE = "EditAlias.EDIT_ALIAS_TITLE";
    }
}
