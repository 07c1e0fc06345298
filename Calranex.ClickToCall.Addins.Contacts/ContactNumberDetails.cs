/*
 * Holds a contact's name, phone number and number type, plus a space-joined label that ToString
 * returns.
 */
using System;

namespace Calranex.ClickToCall.Addins.Contacts
{
    public class ContactNumberDetails
    {
        public String tag;
        public String name;
        public String phoneNumber;
        public String phoneNumberType;
        public ContactNumberDetails(String name, String number, String type)
        {
            this.name = name;
            this.phoneNumber = number;
            this.phoneNumberType = type;
            // Built only here, so later changes to the other fields don't update it; e.g. "Ann",
            // "555", "Home" gives "Ann 555 Home".
            this.tag = name + " " +number + " " + type;
        }

        public override String ToString()
        {
            return tag;
        }
    }
}
