/*
 * Builds the tray menu entry for one phone, and holds the resource-key strings for the
 * click-to-call form. A PhoneStripMenuItem takes its label and Name from a PhoneDeviceInfo when
 * constructed. The PhoneDeviceInfo itself is only held after a separate setPhoneInfo call, so
 * callers must construct the item and then call setPhoneInfo before getPhoneInfo returns anything.
 * ClickToCallFormResourceKeys is a set of static key strings. Most are formed as
 * "ClickToCallForm." plus a suffix; the EditNumberForm keys use their own literal prefix.
 */
using Calranex.ClickToCall.Common;
using i18n = Calranex.ClickToCall.Common.i18n;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.WebDialer;
using Calranex.ClickToCall.Controls;
using log4net;
using System;
using System.ServiceModel;
using System.Windows.Forms;
using Calranex.ClickToCall.Common.CCMCIP;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// A checkable ToolStripMenuItem whose visible text and Name come from a phone's details, with
    /// a slot for that phone's full details.
    /// </summary>
    public class PhoneStripMenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// Stays null until setPhoneInfo is called: the constructor reads its argument but does not
        /// keep it.
        /// </summary>
        private Common.Core.PhoneDeviceInfo userPhoneInfo;

        public PhoneStripMenuItem(PhoneDeviceInfo userPhone)
        {
            // A null or empty alias falls through to the else branch. For example, alias "Desk",
            // model "7960" and number "1234" give "Desk: 7960 (1234)".
            if (null != userPhone.alias && !userPhone.alias.Equals(""))
            {
                this.Text = userPhone.alias + ": " + userPhone.model + " (" + userPhone.selectedNumber + ")";                
            }
            else
            {
                // Without an alias, the same phone reads "7960 (1234)". A null model or number
                // concatenates as an empty string rather than throwing.
                this.Text = userPhone.model + " (" + userPhone.selectedNumber + ")";
            }
            // Name is the key ToolStripItemCollection uses for name-based lookups, so items are
            // keyed by device name rather than by the display text.
            this.Name = userPhone.deviceName;
            setDefaultProperties();
        }

        private void setDefaultProperties()
        {
            // Each click flips Checked. Nothing in this class unchecks other items, so any
            // one-selected-at-a-time rule has to be kept by the owner of the menu.
            this.CheckOnClick = true;
            // 244 pixels wide by 22 high, whatever the length of the text set above.
            this.Size = new System.Drawing.Size(244, 22);
            this.Visible = true;
        }
        
        /// <summary>
        /// Only stores the reference. Text and Name keep the values from the constructor, so
        /// passing a different phone here leaves the label unchanged.
        /// </summary>
        public void setPhoneInfo(PhoneDeviceInfo userPhone)
        {
            this.userPhoneInfo = userPhone;
        }

        /// <summary>
        /// Returns the last value given to setPhoneInfo, or null if it was never called.
        /// </summary>
        public PhoneDeviceInfo getPhoneInfo()
        {
            return userPhoneInfo;
        }
    }

    /// <summary>
    /// Resource keys for the click-to-call form and its dialogs. Each field holds the key string,
    /// not the localized text.
    /// </summary>
    class ClickToCallFormResourceKeys
    {
        public ClickToCallFormResourceKeys() { }

        /// <summary>
        /// Static field initializers run in textual order, so root must stay above every key built
        /// from it. If it were moved below them, root would still be null while they are built, and
        /// a key would come out as ".TOOLTIP_TRAY".
        /// </summary>
        public static String root = "ClickToCallForm";

        /// <summary>
        /// For example, this evaluates to "ClickToCallForm.TOOLTIP_TRAY". Each key in this class
        /// that is built from root repeats its field name after the dot.
        /// </summary>
        public static String TOOLTIP_TRAY = root + ".TOOLTIP_TRAY";
        public static String MENU_PREFERENCES = root + ".MENU_PREFERENCES";
        public static String MENU_DESIGNER = root + ".MENU_DESIGNER";
        public static String MENU_DESIGNER_RINGTONE = root +".MENU_DESIGNER_RINGTONE";
        public static String MENU_DESIGNER_WALLPAPER = root + ".MENU_DESIGNER_WALLPAPER";
        public static String MENU_CLICK_TO_DIAL = root + ".MENU_CLICK_TO_DIAL";
        public static String MENU_CLICK_TO_DIAL_RECENT = root + ".MENU_CLICK_TO_DIAL_RECENT";
        public static String MENU_CLICK_TO_DIAL_RECENT_CLEAR = root + ".MENU_CLICK_TO_DIAL_RECENT_CLEAR";
        public static String MENU_HELP = root + ".MENU_HELP";
        public static String MENU_HELP_ABOUT = root + ".MENU_HELP_ABOUT";
        public static String MENU_EXIT = root +".MENU_EXIT";
        public static String REQUIREMENTS_ERROR = root + ".REQUIREMENTS_ERROR";
        public static String REQUIREMENTS_ERROR_WEBDIALER = root +".REQUIREMENTS_ERROR_WEBDIALER";

        /// <summary>
        /// Keys for the message texts of the web-dialer failure cases.
        /// </summary>
        public static String WD_ERROR_CALL_FAILURE = root + ".WD_ERROR_CALL_FAILURE";
        public static String WD_ERROR_USER_AUTH = root + ".WD_ERROR_USER_AUTH";
        public static String WD_ERROR_PROXY_AUTH = root + ".WD_ERROR_PROXY_AUTH";
        public static String WD_ERROR_DIRECTORY = root + ".WD_ERROR_DIRECTORY";
        public static String WD_ERROR_DEVICE = root + ".WD_ERROR_DEVICE";
        public static String WD_ERROR_SERVICE_UNAVAILABLE = root + ".WD_ERROR_SERVICE_UNAVAILABLE";
        public static String WD_ERROR_DESTINATION_UNREACHABLE = root + ".WD_ERROR_DESTINATION_UNREACHABLE";
        public static String WD_ERROR_SERVICE_ERROR = root + ".WD_ERROR_SERVICE_ERROR";
        public static String WD_ERROR_SERVICE_OVERLOAD = root + ".WD_ERROR_SERVICE_OVERLOAD";
        public static String WD_ERROR_EM_CALL_FAILURE = root + ".WD_ERROR_EM_CALL_FAILURE";

        /// <summary>
        /// Keys for the message texts of the CCMCIP failure cases, covering lookup, authentication,
        /// parsing, URL and XML-command problems.
        /// </summary>
        public static String CCMCIP_ERROR_SERVICE_NOT_FOUND = root + ".CCMCIP_ERROR_SERVICE_NOT_FOUND";
        public static String CCMCIP_ERROR_AUTH = root + ".CCMCIP_ERROR_AUTH";
        public static String CCMCIP_ERROR_PARSE = root + ".CCMCIP_ERROR_PARSE";
        public static String CCMCIP_ERROR_INVALID_URL = root + ".CCMCIP_ERROR_INVALID_URL";
        public static String CCMCIP_ERROR_MISSING_XML_COMMAND = root + ".CCMCIP_ERROR_MISSING_XML_COMMAND";
        public static String CCMCIP_ERROR_INVALID_XML_COMMAND = root + ".CCMCIP_ERROR_INVALID_XML_COMMAND";
        public static String CALRANEX_IP_COMMUNICATOR_NAME = root + ".CALRANEX_IP_COMMUNICATOR_NAME";
        public static String CALRANEX_COMMUNICATOR_PROCESS = root + ".CALRANEX_COMMUNICATOR_PROCESS";
        /// <summary>
        /// Even single punctuation pieces such as the hyphen, colon and brackets have their own
        /// keys here, so their characters come from the resource entries rather than from code.
        /// </summary>
        public static String HYPHEN_STRING = root + ".HYPHEN_STRING";
        public static String COLON_STRING = root + ".COLON_STRING";
        public static String OPEN_BRACKET = root + ".OPEN_BRACKET";
        public static String CLOSE_BRACKET = root + ".CLOSE_BRACKET";
        public static String CLICK_CALL_TITLE = root + ".CLICK_CALL_TITLE";


        /// <summary>
        /// Keys for labels, tips and buttons on the preferences screen. They share the same root as
        /// the tray and error keys.
        /// </summary>
        public static String PREFERENCES_DIAL_PLAN_TIP = root + ".PREFERENCES_DIAL_PLAN_TIP";
        public static String PREFERENCES_WD_SERVICE = root + ".PREFERENCES_WD_SERVICE";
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
        public static String PREFERENCES_INTERNATON_CONFIG_TIP = root + ".PREFERENCES_INTERNATON_CONFIG_TIP";
        public static String PREFERENCES_REPLACE_INTERNATIONAL_PLUS_LABEL = root + ".PREFERENCES_REPLACE_INTERNATIONAL_PLUS_LABEL";
        public static String PREFERENCES_DIAL_LABEL = root + ".PREFERENCES_DIAL_LABEL";
        public static String PREFERENCES_INTERNATIONAL_DIAL_RULES = root + ".PREFERENCES_INTERNATIONAL_DIAL_RULES";
        public static String PREFERENCES_PHONE_TABLE_HEADER_LABEL = root + ".PREFERENCES_PHONE_TABLE_HEADER_LABEL";
        public static String PREFERENCES_SCREEN_TITLE = root + ".PREFERENCES_SCREEN_TITLE";

        /// <summary>
        /// Paired keys for the two states of the expand/collapse button.
        /// </summary>
        public static String PREFERENCES_MORE_BUTTON = root + ".PREFERENCES_MORE_BUTTON";
	    public static String PREFERENCES_LESS_BUTTON = root + ".PREFERENCES_LESS_BUTTON";

        public static String PREFERENCES_INTERNATIONAL_DIALING_CODE = root + ".PREFERENCES_INTERNATIONAL_DIALING_CODE";

        public static String CLICK_CALL_SYS_TRAY_MENU_PREFERENCES = root + ".CLICK_CALL_SYS_TRAY_MENU_PREFERENCES";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL_WITH_EDIT = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL_WITH_EDIT";
        /// <summary>
        /// CALL1 through CALL10 give ten numbered keys for tray menu call entries. Adding an
        /// eleventh needs a new field here.
        /// </summary>
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL1 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL1";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL2 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL2";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL3 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL3";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL4 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL4";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL5 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL5";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL6 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL6";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL7 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL7";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL8 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL8";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL9 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL9";
        public static String CLICK_CALL_SYS_TRAY_MENU_CALL10 = root + ".CLICK_CALL_SYS_TRAY_MENU_CALL10";
        public static String CLICK_CALL_SYS_TRAY_MENU_CLEAR_RECORDS = root + ".CLICK_CALL_SYS_TRAY_MENU_CLEAR_RECORDS";
        public static String CLICK_CALL_SYS_TRAY_MENU_ABOUT = root + ".CLICK_CALL_SYS_TRAY_MENU_ABOUT";
        public static String CLICK_CALL_SYS_TRAY_MENU_EXIT = root + ".CLICK_CALL_SYS_TRAY_MENU_EXIT";
        public static String CLICK_CALL_MESSAGE_EXIT_CONFIRMATION = root + ".CLICK_CALL_MESSAGE_EXIT_CONFIRMATION";
        public static String CLICK_CALL_MESSAGE_INVALID_DIAL_NO = root + ".CLICK_CALL_MESSAGE_INVALID_DIAL_NO";
        public static String CLICK_CALL_MESSAGE_SELECT_PHONE = root + ".CLICK_CALL_MESSAGE_SELECT_PHONE";
        public static String CLICK_CALL_MESSAGE_IPC_NOT_RUNNING = root + ".CLICK_CALL_MESSAGE_IPC_NOT_RUNNING";
        public static String INCORRECT_CONFIG_MESSAGE = root + ".INCORRECT_CONFIG_MESSAGE";

        public static String CLICK_CALL_SYS_TRAY_MENU_SELECT_PHONE = root + ".CLICK_CALL_SYS_TRAY_MENU_SELECT_PHONE";

        //EditNumber Form resource keys defined below        
        public static String EDIT_NUMBER_FORM_OK = "EditNumberForm.EDIT_NUMBER_FORM_OK";
        /// <summary>
        /// These EditNumberForm keys are full literal strings, not built from root, so changing
        /// root leaves them untouched.
        /// </summary>
        public static String EDIT_NUMBER_FORM_CANCEL = "EditNumberForm.EDIT_NUMBER_FORM_CANCEL";
        public static String EDIT_NUMBER_FORM_CONTACT_DETAILS = "EditNumberForm.EDIT_NUMBER_FORM_CONTACT_DETAILS";
        public static String EDIT_NUMBER_FORM_TITLE = "EditNumberForm.EDIT_NUMBER_FORM_TITLE";

        /// <summary>
        /// Unlike the other root-based keys, the suffix here is mixed-case and differs from the
        /// field name, so the key is "ClickToCallForm.NoDotNET".
        /// </summary>
        public static String NO_DOT_NET = root + ".NoDotNET";
    }
}
