using System;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Globalization;

using Microsoft.Office.Interop.SmartTag;
using Calranex.ClickToCall.Common;

using Microsoft.Win32;

using log4net.Config;
using log4net;


namespace Calranex.ClickToCall.Addins.PersonName
{
    /// <summary>
    ///  SmartTagAction class performs the necessary actions for the Person Name Smart Tag. 
    ///  The SmartTag will be triggered on Words which are part of the Person Name category.
    ///  Action to be performed : 
    ///     Making an empty ctc call
    ///     Making a call to a one / many contact(s)
    ///
    /// </summary>
    public class SmartTagAction :
		Microsoft.Office.Interop.SmartTag.ISmartTagAction2
    {
        #region Locale strings

        /// <summary>
        /// These instance initializers use the static resources and currentCulture, which are set
        /// up before any instance exists.
        /// </summary>
        private string
            Assistant = resources.GetString(
                SmartTagActionResourceKey.CALL_ASSISTANT, currentCulture);
        private string
            Business = resources.GetString(
                SmartTagActionResourceKey.CALL_BUSINESS, currentCulture);
        private string
            Business2 = resources.GetString(
                SmartTagActionResourceKey.CALL_BUSINESS_II, currentCulture);
        private string
            Callback = resources.GetString(
                SmartTagActionResourceKey.CALL_CALLBACK, currentCulture);
        private string
            Car = resources.GetString(
                SmartTagActionResourceKey.CALL_CAR, currentCulture);
        private string
            Company = resources.GetString(
                SmartTagActionResourceKey.CALL_COMPANY, currentCulture);
        private string
            Home = resources.GetString(
                SmartTagActionResourceKey.CALL_HOME, currentCulture);
        private string
            Home2 = resources.GetString(
                SmartTagActionResourceKey.CALL_HOME_II, currentCulture);
        private string
            Mobile = resources.GetString(
                SmartTagActionResourceKey.CALL_MOBILE, currentCulture);
        private string
            Other = resources.GetString(
                SmartTagActionResourceKey.CALL_OTHER, currentCulture);
        private string
            Primary = resources.GetString(
                SmartTagActionResourceKey.CALL_PRIMARY, currentCulture);

        /// <summary>
        /// Hands each call to the desktop telephony client, passing number, phone type and contact
        /// name.
        /// </summary>
        private Common.ClickToCallCOMAPI comApi = new Common.ClickToCallCOMAPI();

        private string SUB_MENU_TITLE =
            resources.GetString(
            SmartTagActionResourceKey.MENU_TITLE, currentCulture);
        /// <summary>
        /// Prepended to each phone type caption in createArray.
        /// </summary>
        private string ENTRY_PREFIX =
            resources.GetString(
            SmartTagActionResourceKey.ENTRY_PREFIX, currentCulture);
        private string EDIT_AND_CALL =
            resources.GetString(
            SmartTagActionResourceKey.EDIT_WITH_CALL_WITH_DOTS, currentCulture);
        #endregion




        #region OutlookVerbNames

        /// <summary>
        /// Phone type IDs double as verb IDs, as arrayOfEntries indexes and as the cases in
        /// Entry.resolveNumber. Keep them within 1 to maxValue - 1.
        /// </summary>
        internal const int ASSISTANT = 1;
        internal const int BUSINESS = 2;
        internal const int BUSINESS2 = 3;
        internal const int CALLBACK = 4;
        internal const int CAR = 5;
        internal const int COMPANY = 6;
        internal const int HOME = 7;
        internal const int HOME2 = 8;
        internal const int MOBILE = 9;
        internal const int OTHER = 10;
        internal const int PRIMARY = 11;

        /// <summary>
        /// Address book property read for each phone type in Entry.resolveNumber.
        /// </summary>
        internal const int PR_ASSISTANT_TELEPHONE_NUMBER = 0x3A2E001E;
        internal const int PR_BUSINESS_TELEPHONE_NUMBER = 0x3A08001E;
        internal const int PR_BUSINESS2_TELEPHONE_NUMBER = 0x3A1B001E;
        internal const int PR_CALLBACK_TELEPHONE_NUMBER = 0x3A02001E;
        internal const int PR_CAR_TELEPHONE_NUMBER = 0x3A1E001E;
        internal const int PR_COMPANY_MAIN_PHONE_NUMBER = 0x3A57001F;
        internal const int PR_HOME_TELEPHONE_NUMBER = 0x3A09001F;
        internal const int PR_HOME2_TELEPHONE_NUMBER = 0x3A2F001F;
        internal const int PR_MOBILE_TELEPHONE_NUMBER = 0x3A1C001F;
        internal const int PR_OTHER_TELEPHONE_NUMBER = 0x3A1F001F;
        internal const int PR_PRIMARY_TELEPHONE_NUMBER = 0x3A1A001F;

        #endregion
        #region private vars
        /// <summary>
        /// Indexed by verb ID 1 to 11, with index 0 left null. get_VerbCaptionFromID2 builds it for
        /// the tagged text; it is null before that.
        /// </summary>
        private Entry[] arrayOfEntries = null;
        /// <summary>
        /// The text arrayOfEntries was last built for.
        /// </summary>
        private string resolvedName = "";

        #endregion
        /// <summary>
        /// Because this is true, the check in get_VerbCaptionFromID2 always passes, so empty
        /// captions are returned too.
        /// </summary>
        private const bool SHOW_PHONE_NUMBER = true;
        private const bool USE_SUB_MENU = false;
        /// <summary>
        /// Verb IDs from Office start at 1, so index 0 is never used.
        /// </summary>
        private const int startingValue = 1;
        /// <summary>
        /// Loops run 1 to 11, the array holds 12 slots, and maxValue + 1 = 13 is the Edit and Call
        /// verb. Verb 12 has no entry.
        /// </summary>
        private const int maxValue = 12;
        /// <summary>
        /// Must stay above currentCulture. Static initializers run in text order, and
        /// ClickToCallLocaleValue reads this key while currentCulture is being initialised. If it
        /// sat below, the key would still be null and the catch would return 1033.
        /// </summary>
        private static string calranexUCPolicyKey = @"SOFTWARE\Calranex\ClickToCall";

        /// <summary>
        /// Initialise the logger
        /// </summary>
        private static readonly ILog log
            = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Read once, when the type is initialised, so a changed registry value only takes effect
        /// in a new process.
        /// </summary>
        private static CultureInfo
            currentCulture = new CultureInfo(ClickToCallLocaleValue);

        private static ResourceManager
                    resources = new ResourceManager(
            "Calranex.ClickToCall.Addins.PersonName.SmartTagAction",
            Assembly.GetExecutingAssembly());

        /// <summary>
        /// Left empty; the actions are handled in InvokeVerb2.
        /// </summary>
        public void InvokeVerb(int VerbID, string ApplicationName,
                object Target, ISmartTagProperties Properties,
                string Text, string Xml)
        { //DNC Function
        }

        /// <summary>
        /// Gets friendly name of the component. 
        /// </summary>
        public String ProgId
        {
            get
            {
                return ("PririTor.SmartTagAction");
            }
        }

        /// <summary>
        /// Gets number of Smart Tags supported by the SmartTagAction instance. 
        /// </summary>
        public int SmartTagCount
        {
            get
            {
                // One smart tag type only, ID 1, named in get_SmartTagName.
                return 1;
            }
        }

        /// <summary>
        /// Gets description of the Smart Tag. 
        /// </summary>
        /// <param name="LocaleID"></param>
        /// <returns>Description to be displayed at the end of the SmartTag
        /// recognition alert window</returns>
        public String get_Desc(int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_Desc");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_Desc");
            return ("Provides actions for Calranex PersonName Smart Tag");
        }

        /// <summary>
        /// Gets the friendly name of the Smart Tag. 
        /// </summary>
        /// <param name="LocaleID"></param>
        /// <returns>Smart tag caption displayed in the UI window (Tools -> Options -> 
        /// Smart tag)</returns>
        public String get_Name(int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_Name");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_Name");
            return ("Calranex Name Smart Tag");
        }

        /// <summary>
        /// Gets caption text for a Smart Tag in a language supported by the 
        /// user interface. 
        /// </summary>
        /// <param name="SmartTagID"></param>
        /// <param name="LocaleID"></param>
        /// <returns>Caption to be displayed in the UI window</returns>
        public String get_SmartTagCaption(int SmartTagID, int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_SmartTagCaption");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_SmartTagCaption");
            return ("PririTor");
        }

        /// <summary>
        /// Gets identifier of a Smart Tag supported by a SmartTagAction component.
        /// </summary>
        /// <param name="SmartTagID"></param>
        /// <returns>Caption to be displayed in the UI window</returns>
        public String get_SmartTagName(int SmartTagID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_SmartTagName");
            if (SmartTagID == 1)
            {
                if (log.IsDebugEnabled) log.DebugFormat("Exiting get_SmartTagName (" + "urn:schemas-microsoft-com:office:smarttags#PersonName" + ")");
                // Must equal the string compared in get_VerbCount.
                return ("urn:schemas-microsoft-com:office:smarttags#PersonName");
            }
            else
            {
                if (log.IsDebugEnabled) log.DebugFormat("Exiting get_SmartTagName ()");
                return "";
            }
        }

        /// <summary>
        /// Gets caption for a Smart Tag action.
        /// This function has been depricated and hence we use the implementation
        /// of get_VerbCaptionFromID2
        /// </summary>
        public string get_VerbCaptionFromID(int VerbID, string ApplicationName, int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_VerbCaptionFromID");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID");
            return ("");
        }

        /// <summary>
        /// Returns a count of the verbs.  If the smart tag is the person name tag,
        /// then the verb count = maxValue + 1
        /// else the verb count = 1.
        /// </summary>
        /// <param name="SmartTagName"></param>
        /// <returns>verb count</returns>
        public int get_VerbCount(string SmartTagName)
        {
            int i = 0;
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_VerbCount");
            // Gives 13 verbs: phone types 1 to 11, verb 12 without an entry, and Edit and Call as
            // 13.
            if (SmartTagName == "urn:schemas-microsoft-com:office:smarttags#PersonName")
            {
                i = maxValue + 1;
                if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCount (" + i.ToString() + ")");
                return (maxValue + 1);
            }
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCount (1)");

            return (1);
        }

        /// <summary>
        /// Gets an idetifier of a verb for the specified Smart Tag.
        /// </summary>
        /// <param name="SmartTagName"></param>
        /// <param name="VerbIndex"></param>
        /// <returns>A unique verbID.</returns>
        public int get_VerbID(string SmartTagName, int VerbIndex)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_VerbID");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbID");

            // The verb ID is its 1-based position, which lets it index arrayOfEntries directly.
            return VerbIndex;
        }

        /// <summary>
        /// Gets caption text for a verb that an action currently supports   
        /// </summary>
        /// <param name="VerbID"></param>
        /// <returns>Caption of the verb.</returns>
        public string get_VerbNameFromID(int VerbID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_VerbNameFromID");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbNameFromID");

            return EDIT_AND_CALL;
        }

        /// <summary>
        /// This function is called when one of the verbs in the drop down menu 
        /// has been selected. The SmartTagAction instance uses the VerbID to 
        /// identify the position of the selected verb in the UI. 
        /// Based on the verbID supplied InvokeVerb2 will try to make an empty 
        /// call or a call with pre-defined contact, Telephony engine will raise an 
        /// error if the phone number of the callee is invalid, Click2Call window will be 
        /// brought up on the top of the screen with a message to try again on the 
        /// form.
        /// </summary>
        /// <param name="VerbID"> verb id which can be used to identify the verb </param>
        /// <param name="ApplicationName"> App Name </param>
        /// <param name="Target"> Phone number of callee </param>
        /// <param name="Properties"></param>
        /// <param name="Text"></param>
        /// <param name="Xml"></param>
        /// <param name="LocaleID"></param>
        public void InvokeVerb2(int VerbID, string ApplicationName,
            object Target, ISmartTagProperties Properties,
            string Text, string Xml, int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering InvokeVerb2");
            // Exceptions are only written to the debug log and never reach Office.
            try
            {

                // Edit and Call shows the dialog with every phone type that has a number.
                if (VerbID.CompareTo(SmartTagAction.maxValue + 1) == 0)
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Displaying the Edit and Call dialog");
                    ArrayList entries = new ArrayList();
                    // arrayOfEntries comes from get_VerbCaptionFromID2 for the same tagged text.
                    for (int i = startingValue; i < maxValue; i++)
                    {
                        // Placeholders from createArray have an empty number and are skipped. If
                        // none remain, the list is empty and the dialog asks for a typed number.
                        if (arrayOfEntries[i] != null && arrayOfEntries[i].getNumber().Length > 0)
                        {
                            if (log.IsDebugEnabled) log.DebugFormat("Added " + arrayOfEntries[i].getName() + " (" + arrayOfEntries[i].getNumber() + ") to the edit and call dialog");
                            entries.Add(arrayOfEntries[i]);
                        }
                    }

                    EditNumberForm positionDialog =
                           new EditNumberForm(currentCulture, entries);

                    // Only OK makes a call. PhoneType and ContactName are empty when the number
                    // was typed.
                    if (positionDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (log.IsDebugEnabled) log.DebugFormat("Calling --> " + positionDialog.PhoneNumber);
                        comApi.MakeCall(positionDialog.PhoneNumber, positionDialog.PhoneType, positionDialog.ContactName);
                    }
                    positionDialog.Dispose();
                }
                else
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Calling the callee directly");
                    if (log.IsDebugEnabled) log.DebugFormat("Calling --> " + arrayOfEntries[VerbID].getNumber());
                    // For a direct verb, VerbID indexes arrayOfEntries as phone type 1 to 11.
                    comApi.MakeCall(arrayOfEntries[VerbID].getNumber(), arrayOfEntries[VerbID].getName(), arrayOfEntries[VerbID].getResolverName());
                }

            }
            catch (Exception error)
            { if (log.IsDebugEnabled) log.DebugFormat("Exception in InvokeVerb2: " + error.ToString()); }
            finally
            {
                // Sits in finally so the Office target is released whether or not the call
                // succeeded.
                Marshal.ReleaseComObject(Target);
                GC.Collect();
            }
            if (log.IsDebugEnabled) log.DebugFormat("Exiting InvokeVerb2");
        }

        /// <summary>
        /// This function is called when the SmartTagAction is initialised. 
        /// </summary>
        /// <param name="ApplicationName"></param>
        public void SmartTagInitialize(string ApplicationName)
        {

            try
            {
                // log4net settings come from a file next to the add-in assembly, e.g. Addin.dll
                // gives Addin.dll.config. EscapedCodeBase yields a file URI that Uri accepts.
                string location = Assembly.GetExecutingAssembly().EscapedCodeBase;
                Uri uri = new Uri(location + ".config");

                XmlConfigurator.Configure(uri);

                // These lines come after Configure, so they follow the file's settings.
                if (log.IsDebugEnabled) log.DebugFormat("Entering SmartTagInitialize");
                if (log.IsDebugEnabled) log.DebugFormat("Exiting SmartTagInitialize");
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled) log.DebugFormat(e.Message);
            }
        }

        /// <summary>
        /// assumeed to be orthogonal with VerbCount
        /// </summary>
        /// <param name="VerbID"></param>
        /// <param name="ApplicationName"></param>
        /// <param name="LocaleID"></param>
        /// <returns> if the caption of the verbs are dynamic </returns>
        public bool get_IsCaptionDynamic(int VerbID,
            string ApplicationName, int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_IsCaptionDynamic");
            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_IsCaptionDynamic");
            // True for every verb, so Office asks get_VerbCaptionFromID2 for captions, which carry
            // the recognised person's numbers.
            return (true);
        }

        /// <summary>
        /// Gets if the smart tag indicator is shown
        /// </summary>
        /// <param name="VerbID"></param>
        /// <param name="ApplicationName"></param>
        /// <param name="LocaleID"></param>
        /// <returns>shows the smart tags</returns>
        public bool get_ShowSmartTagIndicator(int VerbID,
              string ApplicationName, int LocaleID)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_ShowSmartTagIndicator");


            if (log.IsDebugEnabled) log.DebugFormat("Exiting get_ShowSmartTagIndicator");

            return (true);
        }

        /// <summary>
        /// Gets caption text for a verb and this implemntation is orthogonal with with get_IsCaptionDynamic()
        /// </summary>
        /// <param name="VerbID"></param>
        /// <param name="ApplicationName"></param>
        /// <param name="LocaleID"></param>
        /// <param name="Properties"></param>
        /// <param name="text"></param>
        /// <param name="Xml"></param>
        /// <param name="Target"></param>
        /// <returns>Caption of the verb.</returns>
        public string get_VerbCaptionFromID2(int VerbID,
           string ApplicationName, int LocaleID, ISmartTagProperties Properties,
              string text, string Xml, object Target)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering get_VerbCaptionFromID2");
            try
            {
                string caption = string.Empty;
                // The .11 and .12 ProgIDs of Word, Access, Excel and PowerPoint get only empty
                // captions. Other hosts get the menu.
                if (ApplicationName.Equals("Word.Application.11")
                    || ApplicationName.Equals("Word.Application.12"))
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Application type (Word) is not supported");
                    if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                    return (String.Empty);
                }

                if (ApplicationName.Equals("Application.Access.11")
                || ApplicationName.Equals("Application.Access.12"))
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Application type (Access) is not supported");
                    if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                    return (String.Empty);
                }
                if (ApplicationName.Equals("Excel.Application.11")
                || ApplicationName.Equals("Excel.Application.12"))
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Application type (Excel) is not supported");
                    if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                    return (String.Empty);
                }
                if (ApplicationName.Equals("PowerPoint.Application.11")
                || ApplicationName.Equals("PowerPoint.Application.12"))
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Application type (PowerPoint) is not supported");
                    if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                    return (String.Empty);
                }
                // Rebuilt only when the tagged text changes. Each rebuild does 11 address book
                // lookups, so asking captions for all 13 verbs would otherwise cost 143.
                if (resolvedName.CompareTo(text) != 0)
                {
                    createArray(text);
                    resolvedName = text;
                    if (log.IsDebugEnabled) log.DebugFormat("User changed to: " + resolvedName);

                }
                // Edit and Call is offered even when no phone type has a number.
                if (VerbID.CompareTo(SmartTagAction.maxValue + 1) == 0)
                {
                    if (log.IsDebugEnabled) log.DebugFormat("Populating the menu with the edit and call entry.");
                    if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                    return EDIT_AND_CALL;
                }
                else
                {
                    // Placeholders carry -1 and leave caption empty. Otherwise the caption is
                    // ENTRY_PREFIX plus e.g. "Mobile (123)".
                    if (arrayOfEntries[VerbID].getVerbID()
                    != -1)
                    {
                        caption = arrayOfEntries[VerbID].getName() +
                        " (" + arrayOfEntries[VerbID].getNumber() + ")";                       
                    }
                    // SHOW_PHONE_NUMBER is true, so caption is returned even when empty.
                    if (caption.Length != 0 || SHOW_PHONE_NUMBER)
                    {
                        if (log.IsDebugEnabled) log.DebugFormat("Populating the menu with: " + caption);
                        if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                        return caption;
                    }
                }

            }

            catch (Exception e)
            {
                if (log.IsDebugEnabled) log.DebugFormat("Exception in get_VerbCaptionFromID2: " + e.Message);
            }
            {
                // Reached only after a caught exception, e.g. verb 12 past the end of
                // arrayOfEntries or a null ApplicationName.
                if (log.IsDebugEnabled) log.DebugFormat("Exiting get_VerbCaptionFromID2");

                return String.Empty;
            }

        }

        /// <summary>
        /// Fills the array of entries with the phone numbers of the contact
        /// </summary>
        /// <param name="text"> the text which was sent from the office engine, it is the contact name from the outlook database</param>
        private void createArray(string text)
        {
            if (log.IsDebugEnabled) log.DebugFormat("Entering createArray");            
            // Every slot 1 to 11 gets a real entry or a -1 placeholder, so callers can call
            // getVerbID without a null check. Slot 0 stays null.
            arrayOfEntries = new Entry[maxValue];
            for (int index = startingValue; index < maxValue; index++)
            {
                String tempPhoneType = String.Empty;
                switch (index)
                {
                    case SmartTagAction.ASSISTANT:
                        tempPhoneType = ENTRY_PREFIX + Assistant;
                        break;                   
                    case SmartTagAction.BUSINESS:
                        tempPhoneType = ENTRY_PREFIX + Business;                       
                        break;                   
                    case SmartTagAction.BUSINESS2:
                        tempPhoneType = ENTRY_PREFIX + Business2;                       
                        break;                    
                    case SmartTagAction.CALLBACK:
                        tempPhoneType = ENTRY_PREFIX + Callback;                       
                        break;                    
                    case SmartTagAction.CAR:
                        tempPhoneType = ENTRY_PREFIX + Car;                       
                        break;                    
                    case SmartTagAction.COMPANY:
                        tempPhoneType = ENTRY_PREFIX + Company;                       
                        break;                    
                    case SmartTagAction.HOME:
                        tempPhoneType = ENTRY_PREFIX + Home;                      
                        break;                    
                    case SmartTagAction.HOME2:
                        tempPhoneType = ENTRY_PREFIX + Home2;                       
                        break;                    
                    case SmartTagAction.MOBILE:
                        tempPhoneType = ENTRY_PREFIX + Mobile;                        
                        break;                    
                    case SmartTagAction.OTHER:
                        tempPhoneType = ENTRY_PREFIX + Other;                        
                        break;                    
                    case SmartTagAction.PRIMARY:
                        tempPhoneType = ENTRY_PREFIX + Primary;                        
                        break;
                }
                // Each Entry resolves the text in the address book on its own.
                Entry tempEntryObj = new Entry(index, text, tempPhoneType);
                if (tempEntryObj.getVerbID()
                    != -1)
                {
                    if (log.IsDebugEnabled) log.DebugFormat("An entry was found to populate the list: " + tempEntryObj.getResolverName() + " - " + tempEntryObj.getName() + " (" + tempEntryObj.getNumber() + ")");
                    arrayOfEntries[index] = tempEntryObj;
                }
                else
                {                    
                    // Empty placeholder whose getNumber() is "", which InvokeVerb2 filters out.
                    arrayOfEntries[index] = new Entry(-1);
                }
            }            
            if (log.IsDebugEnabled) log.DebugFormat("Exiting createArray");
        }

        /// <summary>
        /// Reads the registry and gets the language in which the ctc application was installed
        /// </summary>
        /// <returns> locale id of the installed language</returns>
        public static int ClickToCallLocaleValue
        {
            get
            {
                // Default locale ID, kept when the key is missing, the value is not a string, or
                // it does not parse.
                int localeValue = 1033;

                try
                {
                    using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(calranexUCPolicyKey))
                    {
                        // A missing value returns the int default, and casting that to string throws,
                        // so the catch keeps 1033. A missing key gives a null rk and also ends in the
                        // catch.
                        string language = (string)rk.GetValue("Language", 1033);

                        // Expects decimal text, e.g. "1036" gives 1036.
                        localeValue = int.Parse(language);
                    }
                }
                catch (Exception)
                {
                }
                return localeValue;
            }
        }
    }
}
