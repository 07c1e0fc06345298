/*
 * Locates, creates and reads the per-user XML settings files for click-to-call, and merges them
 * with policy values from the registry under HKEY_CURRENT_USER. A single lazily built instance,
 * reached through Instance, creates the folders under %APPDATA%, seeds missing phone-model,
 * smart-tag and unsupported-phone files with built-in defaults, and loads the settings once while
 * it is being constructed. ReadAppSettings combines the credentials file, clicktocall.xml and the
 * policy keys into one ClickToCallSettings, and WriteAppSettings writes that object back to both
 * files. The getters at the end re-read from disk on every call. The classes after it are simple
 * data holders; three of them give the phone-model, unsupported-phone and smart-tag files their
 * shape.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using System.Reflection;

namespace Calranex.ClickToCall.Common.Core
{
    public class ClickToCallConfig
    {
        #region Public Properties
        /// <summary>
        /// Shared instance, created on the first access to Instance while configlock is held, and
        /// never replaced after that.
        /// </summary>
        private static ClickToCallConfig instance = null;
        private static readonly object configlock = new object();

        /// <summary>
        /// Read-only accessors for paths that the constructor fixes once; none of them change after
        /// construction.
        /// </summary>
        public string UserAppPath { get { return userAppPath; } }
        public string UserCredPath { get { return userCredPath; } }
        public string AppPath { get { return appPath; } }
        public string UserDataPath { get { return userDataPath; } }
        public string UserOutboundCallPath { get { return userOutboundCallPath; } }
        public string UserTempPath { get { return userTempPath; } }
        public string UserLogPath { get { return userLogPath; } }
        public string AppSettingsFile { get { return appSettingsFile; } }
        public string CredSettingsFile { get { return credSettingsFile; } }
        public string PhoneSettingsFile { get { return phoneSettingsFile; } }
        public string UserPhonesFile { get { return userPhonesFile; } }
        public string SmartTagRulesFile { get { return smartTagRulesFile; } }
        public string PhonesFile { get { return phonesFile; } }
        public string UserHelpFolder { get { return userHelpFolder; } }
        public string UserHelpIndex { get { return userHelpIndex; } }
        public string UserHelpTroubleshooting { get { return userHelpTroubleshooting; } }
        public string UserHelpPreferences { get { return userHelpPreferences; } }
        #endregion

        #region Private Methods and Fields

        /// <summary>
        /// Relative names only. The user folders and files are combined with %APPDATA%, and the
        /// help entries are combined with the folder of the executing assembly.
        /// </summary>
        private const string APP_FOLDER = @"Calranex\Click to Call";
        private const string CRED_FOLDER = @"Calranex\Calranex Unified Communications";
        private const string DATA_FOLDER = @"Data";
        private const string OUTBOUNDCALL_FOLDER = @"Data\Outbound";
        private const string LOG_FOLDER = @"Log";
        private const string TEMP_FOLDER = @"Temp";
        private const string APP_SETTINGS_FILE = @"clicktocall.xml";
        private const string CRED_SETTINGS_FILE = @"CalranexUnifiedCommunicationsWidgetsConfig.xml";
        private const string PHONE_SETTINGS_FILE = @"phonemodels.xml";
        private const string SMART_TAG_RULES_FILE = @"smarttagrules.xml";
        private const string USER_PHONES_FILE = @"userphones.xml";
        private const string PHONES_FILE = @"ClickToCallPhones.xml";
        private const string HELP_FOLDER = @"help\cupac2c";
        private const string HELP_INDEX = @"index.html";
        private const string HELP_TROUBLESHOOTING = @"troubleShooting.html";
        private const string HELP_PREFERENCES = @"preferences.html";  
        
        /// <summary>
        /// Absolute paths, each filled once by the constructor.
        /// </summary>
        private string userAppPath;                  //%APPDATA%\Calranex\Click to Call
        private string userCredPath;                 //%APPDATA%\Calranex\Calranex Unified Communications
        private string appPath;                      //<Install dir>\bin or %ProgramFiles%\Calranex\Click to Call\bin
        private string userDataPath;                 //%APPDATA%\Calranex\Click to Call\Data
        private string userOutboundCallPath;         //%APPDATA%\Calranex\Click to Call\Data\Outbound
        private string userTempPath;                 //%APPDATA%\Calranex\Click to Call\Temp
        private string userLogPath;                  //%APPDATA%\Calranex\Click to Call\Log
        private string appSettingsFile;              //%APPDATA%\Calranex\Click to Call\clicktocall.xml
        private string credSettingsFile;             //%APPDATA%\Calranex\Calranex Unified Communications\CalranexUnifiedCommunicationsWidgetsConfig.xml
        private string phoneSettingsFile;            //%APPDATA%\Calranex\Click to Call\phonemodels.xml
        private string userPhonesFile;               //%APPDATA%\Calranex\Click to Call\userphones.xml
        private string smartTagRulesFile;            //%APPDATA%\Calranex\Click to Call\smarttagrules.xml
        private string phonesFile;                   //%APPDATA%\Calranex\Click to Call\ClickToCallPhones.xml
        private string userHelpFolder;	             //<Install dir>\bin\help\cupac2c
        private string userHelpIndex;    	         //<Install dir>\bin\help\cupac2c\index.html
        private string userHelpTroubleshooting;      //<Install dir>\bin\help\cupac2c\troubleShooting.html
        private string userHelpPreferences;          //<Install dir>\bin\help\cupac2c\preferences.html
        /// <summary>
        /// Most recently loaded settings. The constructor fills it, and each Get method below
        /// overwrites it by reading from disk again.
        /// </summary>
        private ClickToCallSettings settings = null;

        /// <summary>
        /// The order matters here. The folders must exist before WriteAppSettings and the seeding
        /// methods open files inside them. appSettingsFile and credSettingsFile must also be set
        /// before ReadAppSettings runs, because it reads and may write both of them.
        /// </summary>
        private ClickToCallConfig()
        {
            //%APPDATA%\Calranex\Click to Call
            userAppPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), APP_FOLDER);
            if (!System.IO.Directory.Exists(userAppPath))
                System.IO.Directory.CreateDirectory(userAppPath);

            //%APPDATA%\Calranex\Calranex Unified Communications
            userCredPath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CRED_FOLDER);
            if (!System.IO.Directory.Exists(userCredPath))
                System.IO.Directory.CreateDirectory(userCredPath);

            //%APPDATA%\Calranex\Click to Call\Data            
            userDataPath = System.IO.Path.Combine(userAppPath, DATA_FOLDER);
            if (!System.IO.Directory.Exists(userDataPath))
                System.IO.Directory.CreateDirectory(userDataPath);

            //%APPDATA%\Calranex\Click to Call\Data\Outbound
            userOutboundCallPath = System.IO.Path.Combine(userAppPath, OUTBOUNDCALL_FOLDER);
            if (!System.IO.Directory.Exists(userOutboundCallPath))
                System.IO.Directory.CreateDirectory(userOutboundCallPath);

            //%APPDATA%\Calranex\Click to Call\Temp
            userTempPath = System.IO.Path.Combine(userAppPath, TEMP_FOLDER);
            if (!System.IO.Directory.Exists(userTempPath))
                System.IO.Directory.CreateDirectory(userTempPath);

            //%APPDATA%\Calranex\Click to Call\Log
            userLogPath = System.IO.Path.Combine(userAppPath, LOG_FOLDER);
            if (!System.IO.Directory.Exists(userLogPath))
                System.IO.Directory.CreateDirectory(userLogPath);

            //%APPDATA%\Calranex\Click to Call\clicktocall.xml
            appSettingsFile = System.IO.Path.Combine(userAppPath, APP_SETTINGS_FILE);

            //%APPDATA%\Calranex\Calranex Unified Communications\CalranexUnifiedCommunicationsWidgetsConfig.xml
            credSettingsFile = System.IO.Path.Combine(UserCredPath, CRED_SETTINGS_FILE);

            // This must be read before ReadAppSettings, because GetUserName checks UseWinUsername
            // while the settings are being loaded.
            UseWinUsername = UseDefaultWindowsUserName;
            // Loading can also write clicktocall.xml and the credentials file when clicktocall.xml
            // does not exist yet. That write clears IsStartingUp.
            settings = ReadAppSettings();

            //%APPDATA%\Calranex\Click to Call\phonemodels.xml
            phoneSettingsFile = System.IO.Path.Combine(userAppPath, PHONE_SETTINGS_FILE);
            // A missing file is seeded with the built-in model table. An existing file is left
            // untouched, even if it is empty or cannot be read.
            if (!System.IO.File.Exists(phoneSettingsFile))
            {
                SupportedModels phoneSettings = new SupportedModels();
                WritePhoneSettings(phoneSettings);
            }

            //%APPDATA%\Calranex\Click to Call\userphones.xml
            userPhonesFile = System.IO.Path.Combine(userAppPath, USER_PHONES_FILE);

            //%APPDATA%\Calranex\Click to Call\smarttagrules.xml
            smartTagRulesFile = System.IO.Path.Combine(userAppPath, SMART_TAG_RULES_FILE);
            // A missing rules file is seeded with the four default rules.
            if (!System.IO.File.Exists(smartTagRulesFile))
            {
                SmartTagRules smartTagRules = new SmartTagRules();
                WriteSmartTagRules(smartTagRules);
            }

            //%APPDATA%\Calranex\Click to Call\ClickToCallPhones.xml
            phonesFile = System.IO.Path.Combine(userAppPath, PHONES_FILE);
            // A missing list is seeded with the nine default device type names.
            if (!System.IO.File.Exists(phonesFile))
            {
                UnsupportedPhones phones = new UnsupportedPhones();
                WriteUnsupportedPhones(phones);
            }

            //<Install root>\bin
            string root = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // The help paths come from the folder that holds this assembly, not from %APPDATA%, so
            // they follow wherever the binaries are installed.
            appPath = root;
            userHelpFolder = System.IO.Path.Combine(root, HELP_FOLDER);
            userHelpIndex = System.IO.Path.Combine(userHelpFolder, HELP_INDEX);
            userHelpTroubleshooting = System.IO.Path.Combine(userHelpFolder, HELP_TROUBLESHOOTING);
            userHelpPreferences = System.IO.Path.Combine(userHelpFolder, HELP_PREFERENCES);            
        }

        /// <summary>
        /// Lazy singleton: the lock makes concurrent first calls build only one instance. If the
        /// constructor throws, instance stays null, and the next access tries again.
        /// </summary>
        public static ClickToCallConfig Instance
        {
            get
            {
                lock (configlock)
                {
                    if (instance == null)
                    {
                        instance = new ClickToCallConfig();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Holds the Dial Rules policy subkey while ReadAppSettings reads it. It is reassigned
        /// there before each use and closed afterwards.
        /// </summary>
        private RegistryKey DialRulePolicyKey = Registry.CurrentUser;

        /// <summary>
        /// Registry value name that UseDefaultWindowsUserName reads.
        /// </summary>
        private const string useDefaultWindowsUserNameSettingKey = "UseDefaultWindowsUserName";
        /// <summary>
        /// Builds one ClickToCallSettings from three sources: the policy values under
        /// Software\Policies, clicktocall.xml, and the credentials file, which supplies the
        /// password, user name and ccmcipServer. When clicktocall.xml is missing, it writes a fresh
        /// file from the policy and credentials alone and returns early. Otherwise it merges all
        /// three and replaces most null fields with defaults. Locking on this instance keeps a read
        /// from interleaving with WriteAppSettings, which locks on the same object.
        /// </summary>
        public ClickToCallSettings ReadAppSettings()
        {
            lock (this)
            {
                // Starts empty. On the merge path the deserialized file replaces it entirely, so
                // the credential values are applied again after that point.
                ClickToCallSettings settings = new ClickToCallSettings();
            UnifiedCredentials credSettings = new UnifiedCredentials();

            // Check the Group Policy settings registry key to see if we are using CUP. Those values will
            // merged with user settings. Group policy settings will override user set values.
            // Policy registry setting for CUPC server(TFTP)
            //HKEY_CURRENT_USER\Software\Policies\Calranex\Unified Communications\ 		
            // CCMCIPServer	REG_SZ	(Default is "")	
            // WebDialerServer	REG_SZ (Default is "")	
            // OverrideLocalCCMCIPServerSetting   REG_DWORD      0x0     0 = Local CCM Server value not overridden
            //                                                               1 = Local CCM Server value overriden by the policy key
            // OverrideLocalWebDialerServerSetting  REG_DWORD     0x1      0 = Local CCM Server value not overriden
            //                                                               1 = Local CCM Server value overriden by the policy key

            // Get policy keys if they exist.
            bool useWebDialer = false;
            // Set only when the policy key exists. It chooses between the two early-return
            // branches, and in the merge it turns on the fallback to policy servers.
            bool isUCMConfigured = false;
            // Override flags: a nonzero value means the policy server replaces the user's value,
            // and the matching change flag is set to "false".
            int isCCMCIPOverriden = 0;
            int isCCMOverriden = 0;
            string ccmcipServer = "";
            string webDialerServer = "";
            string cupOutsideLine = "";
            string cupInternationalPrefix = "";
            // Stays 1 unless the Dial Rules key says otherwise; only an explicit 0 makes dialing
            // codes non-configurable.
            int isDialingCodeConfigurable = 1;  // 1: configurable. 0: policy overriding
            // OpenSubKey returns null when the key is absent. In that case every policy variable
            // keeps the default it was given above.
            RegistryKey policyKey = Registry.CurrentUser.OpenSubKey("Software\\Policies\\Calranex\\Unified Communications");
            if (policyKey != null)
            {
                // The casts require REG_SZ for the server names and REG_DWORD for the flags. A
                // missing value returns the default passed to GetValue.
                ccmcipServer = (string)policyKey.GetValue("CCMCIPServer", "");
                webDialerServer = (string)policyKey.GetValue("WebDialerServer", "");

                // Unity Connection Use Case: Incase there are no WebDialerServer key present,  then assume that the Webdialer server is the same as TFTP
                // Server
                if ((null == webDialerServer) || (webDialerServer == ""))
                {
                    // Example: CCMCIPServer "host1" with no WebDialerServer gives webDialerServer
                    // "host1" and sets useWebDialer. The branch for a missing clicktocall.xml then
                    // takes ccmServer from the credentials file instead.
                    webDialerServer = ccmcipServer;
                    useWebDialer = true;
                }

                // Registry setting to see if Local CUP parameters should be overriden by policy  
                // HKEY_CURRENT_USER\Software\Policies\Calranex\Unified Communications\ 
                // OverrideLocalCCMCIPServerSetting    REG_DWORD      0x0    
                // OverrideLocalWebDialerServerSetting REG_DWORD      0x1     
                //  0 = Local setting values not overridden
                //  1 = Local setting values  overridden by the policy key   
                //  0 : manual config
                //  1 : policy overriding

                isCCMCIPOverriden = (int)policyKey.GetValue("OverrideLocalCCMCIPServerSetting", 0);
                isCCMOverriden = (int)policyKey.GetValue("OverrideLocalWebDialerServerSetting", 0);
                policyKey.Close();

                isUCMConfigured = true;
            }

            // Step 1: Get CUP preference settings
            bool settingsFileExists = File.Exists(appSettingsFile);
            bool credSettingsFileExists = File.Exists(credSettingsFile);
            // Read UC settings from CUP Preferences providing the settings file exists
            if (credSettingsFileExists)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UnifiedCredentials));
                // Opened read-only. Deserialization errors are caught, so the stream is closed
                // after the try either way.
                FileStream credStream = new FileStream(credSettingsFile, FileMode.Open, FileAccess.Read);
                try
                {
                    credSettings = serializer.Deserialize(credStream) as UnifiedCredentials;
                }
                catch (Exception ex)
                {
                    // A malformed credentials file is reported on standard error, and the blank
                    // credSettings is kept, so loading continues.
                    Console.Error.Write(ex.Message);
                }
                

                credStream.Close();
                settings.appPassword = credSettings.appPassword;
                // decodeString turns the stored Base64 back into text. The merge path later
                // recomputes decodedAppPassword from appPassword instead of using this value.
                settings.decodedAppPassword = decodeString(credSettings.appPassword);
                settings.userName = GetUserName(settings, credSettings);
                settings.ccmcipServer = credSettings.ccmcipServer;
            }

            // There is no clicktocall.xml file yet. Install defaults
            if ((!settingsFileExists) && (!isUCMConfigured))
            {
                // No CUCM settings. Just save app settings
                settings.ccmServer = settings.ccmcipServer;
                settings.userName = GetUserName(settings, credSettings);
                // Neither clicktocall.xml nor a policy exists. ccmServer copies whatever
                // ccmcipServer holds, and writing the file sends the next call down the merge
                // path.
                WriteAppSettings(settings);
                return settings;
            }

            // There is no XML file yet, but we have a policy and no pref files,so use that
            if ((!settingsFileExists) && (isUCMConfigured))
            {
                // No clicktocall.xml, but a policy exists: the servers come from the policy. When
                // the credentials file is present, its ccmcipServer is kept.
                settings.ccmServer = webDialerServer;
                if (!(credSettingsFileExists))
                {
                    settings.ccmcipServer = ccmcipServer;
                    settings.userName = GetUserName(settings, credSettings);
                }
                //Unity use case
                if (credSettingsFileExists && useWebDialer)
                {
                    // The policy had no WebDialerServer, so the web dialer host follows
                    // ccmcipServer from the credentials file rather than the policy's
                    // CCMCIPServer.
                    settings.ccmServer = settings.ccmcipServer;
                }
  
                // The change flags are stored as strings. "false" marks a value as overridden by
                // policy; "true" marks it as set manually.
                if (isCCMCIPOverriden != 0)
                    settings.changeCCMCIP = "false";
                else
                    settings.changeCCMCIP = "true";
                if (isCCMOverriden != 0)
                    settings.changeCCM = "false";
                else
                    settings.changeCCM = "true";
                
                // This write creates clicktocall.xml, so later calls take the merge path below.
                WriteAppSettings(settings);
                return settings;
            }

            //Step 2: Get Dial Rule overriding settings
            DialRulePolicyKey = Registry.CurrentUser.OpenSubKey("Software\\Policies\\Calranex\\Unified Communications\\Dial Rules");        
            // The Dial Rules values are read only on the merge path; the two early-return branches
            // ignore them.
            if (DialRulePolicyKey != null)
            {
                // Registry settings for Dial Rules overriding
                // HKEY_CURRENT_USER\Software\Policies\Calranex\Unified Communications\Dial Rules
                //      OutsideLine               REG_SZ      "0"
                //      InternationalPrefix       REG_SZ      "011",    // string for overriding
                //      DialingCodeConfigurable   REG_DWORD   0x1, // 0 : non-configurable, overriding. 1: configurable

                cupOutsideLine = (string)DialRulePolicyKey.GetValue("OutsideLine", "");
                cupInternationalPrefix = (string)DialRulePolicyKey.GetValue("InternationalPrefix", "");
                isDialingCodeConfigurable = (int)DialRulePolicyKey.GetValue("DialingCodeConfigurable", 1);

                DialRulePolicyKey.Close();
            }

            // Step 3: Merge: Both xml and policy exist
            XmlSerializer appSerializer = new XmlSerializer(typeof(ClickToCallSettings));
            // Opened read-only. If the XML is malformed, the empty catch keeps the settings object
            // built so far, and the defaults below fill it in.
            FileStream appStream = new FileStream(appSettingsFile, FileMode.Open, FileAccess.Read);
            try
            {
                settings = appSerializer.Deserialize(appStream) as ClickToCallSettings;
            }
            catch { }
            ;
            appStream.Close();

            // Values from the credentials file take priority over clicktocall.xml for the
            // password, user name and ccmcipServer. GetUserName returns credSettings.userName
            // unless all of its Windows-name conditions hold.
            if (credSettingsFileExists)
            {
                settings.appPassword = credSettings.appPassword;
                settings.userName = GetUserName(settings, credSettings);
                settings.ccmcipServer = credSettings.ccmcipServer;
            }

            // [Priority] CUP server policy > CUCM policy > User preference > Default
            if (cupOutsideLine != "" && cupInternationalPrefix != "")
            {
                // The dial rules are taken from policy only when both OutsideLine and
                // InternationalPrefix are non-empty. For example, OutsideLine "9" with an empty
                // InternationalPrefix leaves the user's pair unchanged.
                settings.outsideLine = cupOutsideLine;
                settings.internationalPrefix = cupInternationalPrefix;
                settings.isDialingCodeConfigured = true;
            }

            // Any value other than 0 leaves dialing codes configurable, including a missing key,
            // which defaults to 1.
            if (isDialingCodeConfigurable == 0)
            {
                settings.isDialingCodeConfigurable = false;
            }
            else
            {
                settings.isDialingCodeConfigurable = true;
            }
            // A file without ipcPort gets DefaultIpcPort, stored as a string like the other fields
            // ("9004").
            if (settings.ipcPort == null)
                settings.ipcPort = IClickToCall.DefaultIpcPort.ToString();

            // policy contains webdialer info.
            if ((settings.ccmServer == null) && (isUCMConfigured))
                settings.ccmServer = webDialerServer;

            // The ccmServer rules run in this order. A null value first takes the policy server,
            // if there is a policy. An override then forces the policy value and sets changeCCM to
            // "false". Otherwise a non-null value gets "true", and a value that is still null
            // becomes empty. Example: file "a" with policy WebDialerServer "b" and override 1
            // gives "b" and "false"; with override 0 it keeps "a" and "true".
            if ((settings.ccmServer != null) && (isCCMOverriden != 0))
            {
                settings.changeCCM = "false";
                settings.ccmServer = webDialerServer;
            }
            
            if ((settings.ccmServer != null) && (isCCMOverriden == 0))
            {
                settings.changeCCM = "true";
            }

            if (settings.ccmServer == null)
                settings.ccmServer = string.Empty;

            // policy contains ccmcip info.
            if ((settings.ccmcipServer == null) && (isUCMConfigured))
                settings.ccmcipServer = ccmcipServer;

            // Same sequence for ccmcipServer, driven by CCMCIPServer and its own override flag.
            if ((settings.ccmcipServer != null) && (isCCMCIPOverriden != 0))
            {
                settings.changeCCMCIP = "false";
                settings.ccmcipServer = ccmcipServer;
            }

            if ((settings.ccmcipServer != null) && (isCCMCIPOverriden == 0))
            {
                settings.changeCCMCIP = "true";
            }

            if (settings.ccmcipServer == null)
                settings.ccmcipServer = string.Empty;

            // These fill in fields the file may leave out. The ports, culture and ringtone bounds
            // get concrete defaults, the remaining text fields become empty strings, and
            // usersPhones becomes an empty list.
            if (settings.ccmPort == null)
                settings.ccmPort = IClickToCall.DefaultCCMPort.ToString();


            if (settings.changeCCM == null)
                settings.changeCCM = "true";

            if (settings.changeCCMCIP == null)
                settings.changeCCMCIP = "true";        
            
            if (settings.lineNumber == null)
                settings.lineNumber = string.Empty;

            if (settings.lines == null)
                settings.lines = string.Empty;

            if (settings.phoneType == null)
                settings.phoneType = string.Empty;

            if (settings.phoneDescription == null)
                settings.phoneDescription = string.Empty;

            if (settings.phones == null)
                settings.phones = string.Empty;

            if (settings.culture == null)
                settings.culture = IClickToCall_Culture.DEFAULT;

            if (settings.maxRingtoneLength == null)
                settings.maxRingtoneLength = IClickToCall.DefaultMaxRingtoneLength.ToString();

            if (settings.minRingtoneLength == null)
                settings.minRingtoneLength = IClickToCall.DefaultMinRingtoneLength.ToString();
            
            if (settings.softPhoneLineNumber == null)
                settings.softPhoneLineNumber = string.Empty;

            if (settings.softPhoneLines == null)
                settings.softPhoneLines = string.Empty;

            if (settings.softPhoneType == null)
                settings.softPhoneType = string.Empty;

            if (settings.softPhoneDescription == null)
                settings.softPhoneDescription = string.Empty;

            if (settings.deskPhoneLineNumber == null)
                settings.deskPhoneLineNumber = string.Empty;

            if (settings.deskPhoneLines == null)
                settings.deskPhoneLines = string.Empty;

            if (settings.deskPhoneType == null)
                settings.deskPhoneType = string.Empty;

            if (settings.deskPhoneDescription == null)
                settings.deskPhoneDescription = string.Empty;

            if (settings.outsideLine == null)
                settings.outsideLine = string.Empty;

            if (settings.usersPhones == null)
                settings.usersPhones = new ArrayList();

            if (settings.internationalPrefix == null)
                settings.internationalPrefix = string.Empty;
       
            // A blank user name falls back to GetUserName. That can return the Windows logon name
            // only before the first WriteAppSettings in this process.
            if ((null == settings.userName) || settings.userName.Equals(""))
            {
                settings.userName = GetUserName(settings, credSettings);
            }
            
            //Decode Password
            if (settings.appPassword.Length > 0)
            {
                // appPassword holds Base64 of ASCII bytes; for example, "YWJj" decodes to "abc".
                // Text that is not valid Base64 makes FromBase64String throw, and then the stored
                // password is cleared.
                try
                {
                    Encoding encoding = Encoding.ASCII;
                    byte[] encodedBytes = Convert.FromBase64String(settings.appPassword);
                    settings.decodedAppPassword = encoding.GetString(encodedBytes);
                }
                catch
                {
                    settings.appPassword = string.Empty;
                }
            }

            return settings;
            }
        }

        // Reads the UseDefaultWindowsUserName registry setting value
        public bool UseDefaultWindowsUserName
        {
            // Read from the registry again on every access. Only an explicit 0 returns false; a
            // missing key or value returns true. The value must be a REG_DWORD because of the int
            // cast.
            get
            {
                // Default is 1
                int useDefaultWindowsUserNameRegSetting = 1;

                // Registry setting to see if username will be for some actions based
                // on Windows logged on user name or on the Preference CUP username.
                // HKEY_CURRENT_USER\Software\Policies\Calranex\Unified Communications\
                // 		UseDefaultWindowsUserName	REG_DWORD	0x0		0 = CUP uses the Preference 'user name'
                //																for certain actions
                //																1 = CUP uses the Windows logged on
                //																user name.

                RegistryKey policyKey = Registry.CurrentUser.OpenSubKey("Software\\Policies\\Calranex\\Unified Communications");
                if (policyKey != null)
                {
                    useDefaultWindowsUserNameRegSetting = (int)policyKey.GetValue(useDefaultWindowsUserNameSettingKey, 1);
                    policyKey.Close();
                }

                if (useDefaultWindowsUserNameRegSetting == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns System.Environment.UserName only when four conditions all hold: IsStartingUp is
        /// still true, UseWinUsername is set, and the settings and credentials user names are both
        /// null or empty. In every other case it returns credSettings.userName, which may itself be
        /// null or empty. The settings argument is used only for that emptiness test.
        /// </summary>
        public string GetUserName(ClickToCallSettings settings, UnifiedCredentials credSettings)
        {
            string ret = null;
            if (IsStartingUp && UseWinUsername && ((null == settings.userName) || settings.userName.Equals(""))
                && ((null == credSettings.userName) || credSettings.userName.Equals("")))
            {
                ret = System.Environment.UserName;
            }
            else
            {
                ret = credSettings.userName;
            }
            return ret;
        }

        /// <summary>
        /// Reverses the encoding done in WriteAppSettings: Base64 to bytes, then ASCII bytes to
        /// text. Invalid Base64 throws FormatException, and a null argument throws
        /// ArgumentNullException; both are left for the caller to handle.
        /// </summary>
        public string decodeString(string encodedString)
        {
            Encoding encoding = Encoding.ASCII;
            byte[] encodedBytes = Convert.FromBase64String(encodedString);
            return encoding.GetString(encodedBytes);
        }

        /// <summary>
        /// Writes copies, not the caller's object. The settings are cloned into a new
        /// ClickToCallSettings and a new UnifiedCredentials, the password is encoded on those
        /// copies, and both files are overwritten. Afterwards it clears IsStartingUp, so
        /// GetUserName stops offering the Windows user name for the rest of the process.
        /// </summary>
        public void WriteAppSettings(ClickToCallSettings settings)
        {
            lock (this)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ClickToCallSettings));

                ClickToCallSettings newSettings = new ClickToCallSettings();
                newSettings.Clone(settings);

                XmlSerializer credSerializer = new XmlSerializer(typeof(UnifiedCredentials));
                UnifiedCredentials newCredSettings = new UnifiedCredentials();
                newCredSettings.Clone(settings);
            // Only a non-empty plain password is encoded. The ASCII encoding turns characters
            // outside ASCII into '?'. For example, "abc" is stored as "YWJj".
            if (newSettings.decodedAppPassword.Length > 0)
            {
                try
                {
                    Encoding encoding = Encoding.ASCII;
                    byte[] encodedBytes = encoding.GetBytes(newSettings.decodedAppPassword);
                    string encodedPasswd =System.Convert.ToBase64String(encodedBytes);
                    newSettings.appPassword = encodedPasswd;
                    newCredSettings.appPassword = encodedPasswd;
                }
                catch
                {
                    newSettings.appPassword = string.Empty;
                    newCredSettings.appPassword = string.Empty;                  
                }
            }

            // Serialize UI settings to disk
            using (TextWriter appWriter = new StreamWriter(appSettingsFile))
                serializer.Serialize(appWriter, newSettings);
            // Both files are rewritten in full each time. StreamWriter creates or truncates them
            // inside folders the constructor made. There is no catch here, so an I/O exception
            // reaches the caller.
            using (TextWriter credWriter = new StreamWriter(credSettingsFile))
                credSerializer.Serialize(credWriter, newCredSettings);

            IsStartingUp = false;
        }
            }

        /// <summary>
        /// When the file is missing, WritePhoneSettings fills the empty object's models in place,
        /// so the returned object carries the 14 defaults. A file that fails to deserialize is
        /// ignored: an object with no models is returned, and the file is not rewritten.
        /// </summary>
        public SupportedModels ReadPhoneSettings()
        {
            SupportedModels phoneSettings = new SupportedModels();

            if (!File.Exists(phoneSettingsFile))
            {
                WritePhoneSettings(phoneSettings);
                return phoneSettings;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(SupportedModels));
            FileStream fs = new FileStream(phoneSettingsFile, FileMode.Open);
            try
            {
                phoneSettings = serializer.Deserialize(fs) as SupportedModels;
            }
            catch
            {}

            fs.Close();


            return phoneSettings;
        }

        /// <summary>
        /// Fills a null or empty models array with 14 built-in entries, changing the argument
        /// itself, and then overwrites the file. Every exception is swallowed, so a failed write is
        /// silent.
        /// </summary>
        public void WritePhoneSettings(SupportedModels phoneSettings)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SupportedModels));

                if (phoneSettings.models == null || phoneSettings.models.Length == 0)
                {
                    phoneSettings.models = new CalranexIPPhoneModel[14];
                    // Each entry passes name, width, height, colorBits, iconWidth, iconHeight and
                    // the background R, G and B values as strings, in the constructor's parameter
                    // order.
                    phoneSettings.models[0] = new CalranexIPPhoneModel("Calranex 7906", "95", "34", "1", "23", "8", "255", "255", "255");
                    phoneSettings.models[1] = new CalranexIPPhoneModel("Calranex 7911", "95", "34", "1", "23", "8", "255", "255", "255");
                    phoneSettings.models[2] = new CalranexIPPhoneModel("Calranex 7941", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[3] = new CalranexIPPhoneModel("Calranex 7942", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[4] = new CalranexIPPhoneModel("Calranex 7945", "320", "212", "16", "80", "53", "0", "0", "0");
                    phoneSettings.models[5] = new CalranexIPPhoneModel("Calranex 7961", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[6] = new CalranexIPPhoneModel("Calranex 7962", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[7] = new CalranexIPPhoneModel("Calranex 7965", "320", "212", "16", "80", "53", "0", "0", "0");
                    phoneSettings.models[8] = new CalranexIPPhoneModel("Calranex 7970", "320", "212", "12", "80", "53", "0", "0", "0");
                    phoneSettings.models[9] = new CalranexIPPhoneModel("Calranex 7971", "320", "212", "12", "80", "53", "0", "0", "0");
                    phoneSettings.models[10] = new CalranexIPPhoneModel("Calranex 7975", "320", "216", "16", "80", "54", "0", "0", "0");
                    phoneSettings.models[11] = new CalranexIPPhoneModel("Calranex 7941G-GE", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[12] = new CalranexIPPhoneModel("Calranex 7961G-GE", "320", "196", "4", "80", "49", "255", "255", "255");
                    phoneSettings.models[13] = new CalranexIPPhoneModel("Calranex 7931", "0", "0", "0", "0", "0", "0", "0", "0");
                }

                TextWriter writer = new StreamWriter(phoneSettingsFile);
                serializer.Serialize(writer, phoneSettings);
                writer.Close();
            }
            catch { }
        }

        /// <summary>
        /// Returns a new, empty UserPhoneDevices when the file is missing. WriteUserPhoneDevices
        /// leaves no file when there are no devices. A malformed file is treated the same way.
        /// </summary>
        public UserPhoneDevices ReadUserPhoneDevices()
        {
            UserPhoneDevices userphones = new UserPhoneDevices();
            if (File.Exists(userPhonesFile))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UserPhoneDevices));
                FileStream fs = new FileStream(userPhonesFile, FileMode.Open);
                try
                {
                    userphones = serializer.Deserialize(fs) as UserPhoneDevices;
                }
                catch { }

                fs.Close();
            }
            return userphones;
        }

        /// <summary>
        /// Deletes the old file first, so saving null or an empty phones array leaves no file at
        /// all. A null phones array throws inside the try after the delete has happened, and the
        /// catch swallows it.
        /// </summary>
        public void WriteUserPhoneDevices(UserPhoneDevices devices)
        {
            try
            {
                if (File.Exists(userPhonesFile))
                    File.Delete(userPhonesFile);

                if (devices == null || devices.phones.Length == 0)
                    return;               

                XmlSerializer serializer = new XmlSerializer(typeof(UserPhoneDevices));
                TextWriter writer = new StreamWriter(userPhonesFile);
                serializer.Serialize(writer, devices);
                writer.Close();
            }
            catch { }
        }


        /// <summary>
        /// Same pattern as ReadPhoneSettings: a missing file is created from the nine defaults,
        /// which WriteUnsupportedPhones also stores in the object that is returned.
        /// </summary>
        public UnsupportedPhones ReadUnsupportedPhones()
        {
            UnsupportedPhones phones = new UnsupportedPhones();
            if (!File.Exists(phonesFile))
            {
                WriteUnsupportedPhones(phones);
                return phones;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(UnsupportedPhones));
            FileStream fs = new FileStream(phonesFile, FileMode.Open);
            try
            {
                phones = serializer.Deserialize(fs) as UnsupportedPhones;
            }
            catch
            {}

            fs.Close();


            return phones;
        }

        /// <summary>
        /// Seeds a null or empty phones array with nine device type names, changing the argument
        /// itself; errors are swallowed.
        /// </summary>
        public void WriteUnsupportedPhones(UnsupportedPhones unsupportedPhones)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UnsupportedPhones));

                if (unsupportedPhones.phones == null || unsupportedPhones.phones.Length == 0)
                {
                    unsupportedPhones.phones = new UnsupportedPhone[9];
                    unsupportedPhones.phones[0] = new UnsupportedPhone("CTI Port");
                    unsupportedPhones.phones[1] = new UnsupportedPhone("Calranex 3911");
                    unsupportedPhones.phones[2] = new UnsupportedPhone("Calranex 3951");
                    unsupportedPhones.phones[3] = new UnsupportedPhone("Calranex TelePresence");
                    unsupportedPhones.phones[4] = new UnsupportedPhone("Calranex Unified Personal Communicator");
                    unsupportedPhones.phones[5] = new UnsupportedPhone("H.323 Client");
                    unsupportedPhones.phones[6] = new UnsupportedPhone("IP-STE");
                    unsupportedPhones.phones[7] = new UnsupportedPhone("Third-party SIP Device (Advanced)");
                    unsupportedPhones.phones[8] = new UnsupportedPhone("Third-party SIP Device (Basic)");
                }

                TextWriter writer = new StreamWriter(phonesFile);
                serializer.Serialize(writer, unsupportedPhones);
                writer.Close();
            }
            catch { }
        }

        /// <summary>
        /// If the file is missing, the four default rules are written and returned in the same
        /// object. If the file cannot be read, an object with no rules is returned.
        /// </summary>
        public SmartTagRules ReadSmartTagRules()
        {
            SmartTagRules smartTagRules = new SmartTagRules();

            if (!File.Exists(smartTagRulesFile))
            {
                WriteSmartTagRules(smartTagRules);
                return smartTagRules;
            }
            XmlSerializer serializer = new XmlSerializer(typeof(SmartTagRules));
            FileStream fs = new FileStream(smartTagRulesFile, FileMode.Open);
            try
            {
                smartTagRules = serializer.Deserialize(fs) as SmartTagRules;
            }
            catch
            {}

            fs.Close();


            return smartTagRules;
        }

        public void WriteSmartTagRules(SmartTagRules smartTagRules)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(SmartTagRules));

                if (smartTagRules.rules == null || smartTagRules.rules.Length == 0)
                {
                    smartTagRules.rules = new SmartTagRule[4];
                    smartTagRules.rules[0] = new SmartTagRule(IClickToCall_SmartTagRule.RULE1);
                    smartTagRules.rules[1] = new SmartTagRule(IClickToCall_SmartTagRule.RULE2);
                    smartTagRules.rules[2] = new SmartTagRule(IClickToCall_SmartTagRule.RULE3);
                    smartTagRules.rules[3] = new SmartTagRule(IClickToCall_SmartTagRule.RULE4);
                }

                TextWriter writer = new StreamWriter(smartTagRulesFile);
                serializer.Serialize(writer, smartTagRules);
                writer.Close();
            }
            catch { }
        }

        /// <summary>
        /// Reads the settings from disk again on every call and updates the cached field.
        /// ushort.Parse rejects null, non-numeric text, and anything outside 0 to 65535. For
        /// example, "70000" reaches the catch, which stores DefaultIpcPort (9004), writes it to
        /// disk and returns it.
        /// </summary>
        public ushort GetIpcPort()
        {
            settings = ReadAppSettings();
            try
            {
                return ushort.Parse(settings.ipcPort);
            }
            catch
            {
                settings.ipcPort = IClickToCall.DefaultIpcPort.ToString();
                WriteAppSettings(settings);
                return IClickToCall.DefaultIpcPort;
            }
        }

        /// <summary>
        /// Parses ccmPort only to validate it, then joins the stored strings as server:port; for
        /// example, "host" and "8443" give "host:8443". An invalid port is replaced by
        /// DefaultCCMPort, written back and used. ccmServer is not checked, so an empty server
        /// gives ":8443".
        /// </summary>
        public string GetWebDialerServerPort()
        {
            settings = ReadAppSettings();
            string ret = string.Empty;
            try
            {
                ushort port = ushort.Parse(settings.ccmPort);
                ret = settings.ccmServer + ":" + settings.ccmPort;
                return ret;
            }
            catch
            {
                settings.ccmPort = IClickToCall.DefaultCCMPort.ToString();
                WriteAppSettings(settings);
                ret = settings.ccmServer + ":" + settings.ccmPort;
                return ret;
            }
        }

        /// <summary>
        /// These getters read the settings file again on every call. They do registry and disk work
        /// each time, and may write files when clicktocall.xml is missing.
        /// </summary>
        public string GetPhoneType()
        {
            settings = ReadAppSettings();
            return settings.phoneType;
        }

        public string GetCulture()
        {
            settings = ReadAppSettings();
            return settings.culture;

        }

        /// <summary>
        /// Cleared by the first WriteAppSettings. While it is true, GetUserName may fall back to
        /// the Windows logon name.
        /// </summary>
        private bool IsStartingUp = true;
        /// <summary>
        /// Copied once from UseDefaultWindowsUserName in the constructor, so later policy changes
        /// are not seen by this instance.
        /// </summary>
        private bool UseWinUsername = true;
        #endregion
    }

    #region Miscellaneous configuration classes
    /// <summary>
    /// XmlArray names the wrapping element "Rules"; each entry is a SmartTagRule holding one rule
    /// string.
    /// </summary>
    [Serializable]
    public class SmartTagRules
    {
        [XmlArray("Rules")]
        public SmartTagRule[] rules;
    }

    public class SmartTagRule
    {
        public string rule;

        /// <summary>
        /// XmlSerializer uses this parameterless constructor to create entries while reading.
        /// </summary>
        public SmartTagRule() { }

        public SmartTagRule(string rule)
        {
            this.rule = rule;
        }
    }

    [Serializable]
    public class SupportedModels
    {
        /// <summary>
        /// Root of phonemodels.xml; its entries sit under an element named "Models".
        /// </summary>
        [XmlArray("Models")]
        public CalranexIPPhoneModel[] models;
    }

    /// <summary>
    /// Display values for one phone model, all kept as strings exactly as the XML holds them.
    /// </summary>
    public class CalranexIPPhoneModel
    {
        public string name;
        public string width;
        public string height;
        public string colorBits;
        public string iconWidth;
        public string iconHeight;
        public string backgroundR;
        public string backgroundG;
        public string backgroundB;

        public CalranexIPPhoneModel()
        { }

        public CalranexIPPhoneModel(string name, string width, string height,
            string colorBits, string iconWidth, string iconHeight,
            string backgroundR, string backgroundG, string backgroundB)
        {
            this.name = name;
            this.width = width;
            this.height = height;
            this.colorBits = colorBits;
            this.iconWidth = iconWidth;
            this.iconHeight = iconHeight;
            this.backgroundR = backgroundR;
            this.backgroundG = backgroundG;
            this.backgroundB = backgroundB;
        }
    }

    [Serializable]
    public class UnsupportedPhones
    {
        /// <summary>
        /// Root of ClickToCallPhones.xml; its entries sit under an element named
        /// "UnsupportedPhone".
        /// </summary>
        [XmlArray("UnsupportedPhone")]
        public UnsupportedPhone[] phones;
    }

    [Serializable]
    public class UnsupportedPhone
    {
        public string phoneType;

        /// <summary>
        /// Uses an empty string rather than null, so that a default entry still writes a phoneType
        /// element.
        /// </summary>
        public UnsupportedPhone() { phoneType = string.Empty; }

        public UnsupportedPhone(string phone) { phoneType = phone; }

        public void setPhoneType(string type) { phoneType = type; }

        public string getPhoneType() { return phoneType; }
    }

    /// <summary>
    /// This and the following classes are plain holders, with public fields and parameterless
    /// constructors and no logic of their own.
    /// </summary>
    public class WebDialerCredential
    {
        public string userId;
        public string password;

        public WebDialerCredential() { }
    }

    public class WebDialerProfile
    {
        public string userId;
        public string deviceName;
        public string lineNumber;
        public string locale;
        public bool supportEM;

        public WebDialerProfile() { }
    }

    public class WebDialerDeviceInfo
    {
        public string name;
        public string[] lines;

        public WebDialerDeviceInfo() { }
    }

    public class WebDialerProfileResponse
    {
        public WDRC_GETPROFILE code;
        public string description;
        public WebDialerDeviceInfo[] devices;

        public WebDialerProfileResponse() { }
    }

    public class WebDialerResponse
    {
        public WDRC_CALL code;
        public string description;

        public WebDialerResponse() { }
    }
    #endregion
}
