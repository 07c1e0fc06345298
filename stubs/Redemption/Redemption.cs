// Stand-in of the Redemption library's address-book calls (RDOSession, Logon, AddressBook.ResolveName,
// RDOAddressEntry.get_Fields). Contacts and their numbers come from addressbook.xml beside this
// assembly, or from the file that the REDEMPTION_ADDRESSBOOK environment variable names.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Redemption
{
    public class RDOSession
    {
        private RDOAddressBook addressBook;

        public bool LoggedOn
        {
            get { return addressBook != null; }
        }

        /// <summary>Opens the address book; the profile, dialog and window arguments are not used.</summary>
        public void Logon(object ProfileName, object Password, object ShowDialog, object NewSession, object ParentWindowHandle, object NoMailStore)
        {
            string file = Environment.GetEnvironmentVariable("REDEMPTION_ADDRESSBOOK")
                ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(RDOSession).Assembly.CodeBase).LocalPath), "addressbook.xml");
            addressBook = new RDOAddressBook(XDocument.Load(file));
        }

        public RDOAddressBook AddressBook
        {
            get
            {
                if (addressBook == null)
                    throw new InvalidOperationException("The session is not logged on.");
                return addressBook;
            }
        }
    }

    public class RDOSessionClass : RDOSession
    {
    }

    public class RDOAddressBook
    {
        private readonly XDocument data;

        internal RDOAddressBook(XDocument data)
        {
            this.data = data;
        }

        /// <summary>The contact of that name (case aside); throws when there is none.</summary>
        public RDOAddressEntry ResolveName(string Name, bool ShowCheckNamesDialog = false, object ParentWindow = null)
        {
            XElement contact = data.Root.Elements("Contact").FirstOrDefault(
                c => string.Equals((string)c.Attribute("Name"), Name, StringComparison.OrdinalIgnoreCase));
            if (contact == null)
                throw new ArgumentException("The name \"" + Name + "\" could not be resolved.");
            return new RDOAddressEntry(contact);
        }
    }

    public class RDOAddressEntry
    {
        private readonly XElement contact;

        internal RDOAddressEntry(XElement contact)
        {
            this.contact = contact;
        }

        /// <summary>The value stored under that MAPI property tag, or null when the contact has none.</summary>
        public object get_Fields(int PropTag)
        {
            XElement field = contact.Elements("Field").FirstOrDefault(f => Convert.ToInt32((string)f.Attribute("Tag"), 16) == PropTag);
            return field == null ? null : field.Value;
        }
    }
}
