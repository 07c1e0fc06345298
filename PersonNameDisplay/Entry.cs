/*
 * Holds a display name, an address-book lookup name and a verb id, and when built with a lookup
 * name it fetches a number for that name from the address book through a Redemption RDO session.
 * The verb id picks which address-entry field is read. If no number comes back, the id is set to
 * -1 so callers can tell the entry did not resolve. The getters only return the stored values.
 */
using System;
using Redemption;

namespace PersonNameDisplay
{
    public class Entry
    {
        private string name;
        private int verbID;
        private string resolverName = null;

        private string number = String.Empty;

        /// <summary>
        /// Builds an entry with no lookup, so no session is opened and the id is kept as given even
        /// though the number is empty.
        /// </summary>
        public Entry(int id)
        {
            this.verbID = id;
            resolverName = String.Empty;
            name = String.Empty;
            number = String.Empty;
        }

        /// <summary>
        /// The number is resolved during construction; for example, id 12 matches no case, the
        /// number stays empty, and verbID becomes -1.
        /// </summary>
        public Entry(int id, String resolveName, String readableName)
        {
            this.verbID = id;
            this.resolverName = resolveName;
            name = readableName;

            number = resolveNumber();
            if(number == null || number.Length <= 0)
            {
                this.verbID = -1;
            }
        }

        /// <summary>
        /// Resets number, then reads the field chosen by verbID from the resolved entry; it also
        /// stores the result in number, which the constructor then assigns again.
        /// </summary>
        private String resolveNumber()
        {
            number = String.Empty;
            try
            {
                RDOSession session = new RDOSessionClass();
                if (!session.LoggedOn)
                    session.Logon(null, null, false, false, null, true);
                RDOAddressEntry address = session.AddressBook.ResolveName(resolverName);
                // Ids outside 1 to 11 match no case and leave number empty.
                switch (verbID)
                {
                    case 1:
                        number = address.get_Fields(976093214).ToString();
                        break;

                    case 2:
                        number = address.get_Fields(973602846).ToString();
                        break;

                    case 3:
                        number = address.get_Fields(974848030).ToString();
                        break;

                    case 4:
                        number = address.get_Fields(973209630).ToString();
                        break;

                    case 5:
                        number = address.get_Fields(975044638).ToString();
                        break;

                    case 6:
                        number = address.get_Fields(978780191).ToString();
                        break;

                    case 7:
                        number = address.get_Fields(973668383).ToString();
                        break;

                    case 8:
                        number = address.get_Fields(976158751).ToString();
                        break;

                    case 9:
                        number = address.get_Fields(974913567).ToString();
                        break;

                    case 10:
                        number = address.get_Fields(975110175).ToString();
                        break;

                    case 11:
                        number = address.get_Fields(974782495).ToString();
                        break;
                }
            }
            catch (Exception)
            { 

            }

            // Any exception from logon, resolving or reading a field ends here with number still
            // empty, because the field is assigned only after ToString returns.
            return number;
             
        }

        public int getVerbID()
        {
            return verbID;
        }

        public String getName()
        { 
            return name;
        }

        public String getNumber()
        { 
            return number;
        }

        public String getResolverName()
        {
            return resolverName;
        }
    }
}
