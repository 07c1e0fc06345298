/*
 * Holds the lookup keys for the edit-number form's text, each the "EditNumberForm" root joined by
 * a dot to the entry name, such as "EditNumberForm.OK".
 */
namespace PersonNameDisplay
{
    class EditNumberFormResourceKeys
    {
        public static string root = "EditNumberForm";
        public static string CONTACT_DETAILS_LABEL = root + ".CONTACT_DETAILS_LABEL";
        public static string EDIT_PHONE_NUMBER_TITLE = root + ".EDIT_PHONE_NUMBER_TITLE";
        public static string CANCEL = root + ".CANCEL";
        public static string OK = root + ".OK";
        public static string TYPE_PHONE_NUMBER = root + ".TYPE_PHONE_NUMBER";
        public static string CALL_THIS_NUMBER = root + ".CALL_THIS_NUMBER";

    }
}
