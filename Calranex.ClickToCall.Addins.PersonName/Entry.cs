using System;
using log4net;
using Redemption;

namespace Calranex.ClickToCall.Addins.PersonName
{
	/// <summary>
	/// Entry class is used as an auxillary class for temporarily storing details of 
	///	contact names and their respective Phone Numbers.
	///	This class will be particularly useful for the SmartTagAction Class
	///	when it tries to display the sub-menu and prepare to call a contact.
	/// </summary>

    public class Entry
    {
        private string name;
        /// <summary>
        /// A phone type constant from SmartTagAction (1 to 11), or -1 when the entry has no number
        /// and callers should skip it.
        /// </summary>
        private int verbID;
        private string resolverName = null;
        private string number = String.Empty;

        /// <summary>
        /// 
        /// Constructor - 
        /// </summary>
        public Entry(int id)
        {            
            // Placeholder with empty strings. SmartTagAction.createArray builds it with id -1 for
            // phone types that have no number.
            verbID = id;
            resolverName = String.Empty;
            name = String.Empty;
            number = String.Empty;
        }
        
        /// <summary>
        /// 
        /// overloaded Constructor - 
        /// </summary>
        public Entry(int id, string resolveName, string readableName)
        {
            // verbID and resolverName must be set before resolveNumber, which picks the field by
            // verbID and looks up resolverName.
            verbID = id;
            resolverName = resolveName;
            name = readableName;
            number = resolveNumber();

            // No number was found, so the entry keeps its names but is marked -1.
            if (number == null || number.Length <= 0)
            {
                verbID = -1;
            }
        }

        /// <summary>
        /// This function will resolve the real phone number of the contact using
        /// the mapi resolve name function 
        /// </summary>
        /// <returns>phone number</returns>
        private string resolveNumber()
        {
            number = String.Empty;

            try
            {
                // Every Entry opens and logs on to its own session, so SmartTagAction.createArray
                // does this eleven times per new name.
                RDOSession session = new RDOSession();
                session.Logon(null, null, false, false, 0, true);
                // Any failure from here on ends in the empty catch and leaves number empty. This
                // includes an absent field whose null value hits ToString.
                RDOAddressEntry rdoRecipient = session.AddressBook.ResolveName(resolverName, false, 0);

                // An ID outside 1 to 11 matches no case and leaves number empty.
                switch (verbID)
                {
                    case SmartTagAction.ASSISTANT:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_ASSISTANT_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.BUSINESS:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_BUSINESS_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.BUSINESS2:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_BUSINESS2_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.CALLBACK:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_CALLBACK_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.CAR:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_CAR_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.COMPANY:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_COMPANY_MAIN_PHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.HOME:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_HOME_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.HOME2:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_HOME2_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.MOBILE:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_MOBILE_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.OTHER:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_OTHER_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                    case SmartTagAction.PRIMARY:
                        {
                            number = rdoRecipient.get_Fields(SmartTagAction.PR_PRIMARY_TELEPHONE_NUMBER).ToString();
                        }
                        break;
                }
            }
            catch (Exception)
            {

            }
            // Returns String.Empty on any caught failure or unknown ID. The field is written
            // directly as well as returned.
            return number;
        }

        /// <summary>
        /// 
        /// function to get the verbID 
        /// </summary>
        /// <returns> int </returns>
        public int getVerbID()
        {          
            return verbID;
        }

        /// <summary>
        /// 
        /// function to get the Name 
        /// </summary>
        /// <returns> name </returns>
        public string getName()
        {            
            return name;
        }

        /// <summary>
        /// 
        /// function to get the Number 
        /// </summary>
        /// <returns> number </returns>
        public string getNumber()
        {
            return number;
        }

        /// <summary>
        /// 
        /// function to get the resolver name 
        /// </summary>
        /// <returns> resolverName </returns>
        public string getResolverName()
        {
            return resolverName;
        }
    }
}
