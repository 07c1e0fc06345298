/*
 * Builds and keeps one shared list of the phones a user can control from click-to-call by querying
 * a WebDialer service and a CCMCIP device service with stored server addresses and credentials.
 * retrievePhones runs a fixed pipeline: WebDialer query, CCMCIP query, UPC removal, merge,
 * duplicate removal, unsupported-type filtering, an extension mobility check, then alias setup,
 * selection and a write back to the settings file. Each step reads the list fields that the step
 * before it filled, so the steps share state through the instance and must run in that order.
 * Settings are loaded from the config at construction and by reset, and updateSettings replaces
 * them only when a server or credential value changes. The public methods read or change
 * finalPhoneList for selection, aliases and extension mobility, and most of them lock on the
 * instance.
 */
using System;
using System.Net.NetworkInformation;
using System.Collections;
using System.Collections.Generic;
using Calranex.ClickToCall.ClickToCall.Preferences;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.CCMCIP;
using log4net;

namespace Calranex.ClickToCall.ClickToCall
{
    //SIngleton class that handles querying all the devices associated with a user
    internal class QueryDevices
    {
        //fields used in logic
        private ClickToCallConfig config;
        private ClickToCallSettings settings;
        private string currentUserName;
        private string currentUserPass;
        private string currentWebDialerAddress;
        private string currentWebDialerPort;
        private string currentCCMCIPAddress;
        /// <summary>
        /// Compared against the model string of a phone; setSelectedDevice prefers the first phone
        /// of this type when it has to pick a new selection.
        /// </summary>
        private static string IP_COMMUNICATOR_PHONE_TYPE = "Calranex IP Communicator";
        /// <summary>
        /// A CCMCIP device with this model is treated as a UPC device and removed, just like one
        /// whose name starts with UPC_START_DEVICE_NAME.
        /// </summary>
        private static string UPC_COMMUNICATOR_PHONE_TYPE = "Calranex Unified Personal Communicator";
        /// <summary>
        /// Name prefix that marks a UPC device; without CCMCIP data it is the only test, because
        /// WebDialer results carry no model.
        /// </summary>
        private static string UPC_START_DEVICE_NAME = "UPC";

        /// <summary>
        /// Created lazily by the Instance getter on first access and then reused.
        /// </summary>
        private static QueryDevices instance = null;
        private static readonly object configlock = new object();

        //property for singleton instance
        public static QueryDevices Instance
        {
            get
            {
                // The static lock makes the null check and the creation one step, so two threads
                // reading Instance together for the first time get the same object.
                lock (configlock)
                {
                    if (instance == null)
                    {
                        instance = new QueryDevices();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Set when WebDialer answers with an authentication error; while it is true, both queries
        /// skip the network. Only updateSettings clears it, and only when one of the five values
        /// differs.
        /// </summary>
        public bool BAD_CREDENTIALS = false;

        //Lists for holding the original results from the webDialer and CCMCIP services
        private List<WebDialerDeviceInfo> originalWDList = new List<WebDialerDeviceInfo>();
        /// <summary>
        /// Holds CCMCIPDevice objects, so every read casts them back.
        /// </summary>
        private ArrayList originalCCMCIPList = new ArrayList();

        //Lists for holding results after removal of UPC
        private List<WebDialerDeviceInfo> WDListNoUPC = new List<WebDialerDeviceInfo>();
        /// <summary>
        /// removeUPCDevices assigns the original list objects to these fields, so removing from
        /// them also removes from originalWDList and originalCCMCIPList.
        /// </summary>
        private ArrayList CCMCIPListNoUPC = new ArrayList();

        //Final Phone list
        //This list is all of the phones a user can use in CTC
        private List<PhoneDetails> listWithUnsupportedPhones = new List<PhoneDetails>();
        private List<PhoneDetails> finalPhoneList = new List<PhoneDetails>();
        /// <summary>
        /// Phones built from CCMCIP data alone, with type and name only; isEMUser compares its
        /// count with finalPhoneList.
        /// </summary>
        private List<PhoneDetails> finalCIPCList = new List<PhoneDetails>();

        private WebDialerProfileResponse webDialerGetProfileResponse = null;
        private bool ISCCMCIPServiceAvailable = false;
        /// <summary>
        /// Starts true, so hasWebDialerQuerySucceeded reports false until a query has succeeded.
        /// </summary>
        private bool webDialerQueryFailed = true;
        private bool ISEMUSER = false;
        /// <summary>
        /// Kept between queries and replaced only when a non-empty WebDialer address is set.
        /// </summary>
        private ClickToCallDialer dialer = null;

        //Settings
        private bool SETTINGS_CONFIGURED = false;
        /// <summary>
        /// Phones as saved in the settings file; setUpAlias takes saved aliases from here, and the
        /// saved selection is read from it.
        /// </summary>
        private List<PhoneDetails> phoneListFromFile = new List<PhoneDetails>();

        //Currently Selected Phone
        private string selectedDeviceName = null;

        /// <summary>
        /// Loads addresses, credentials and saved phones from the config before the instance can be
        /// used.
        /// </summary>
        public QueryDevices()
        {
            lock (this)
            {
                getSettingsFromFile();
            }
        }

        //update the settings which are used for querying devices
        public void updateSettings(string CCMCIPAddress, string WDAddress, string WDPort, string username, string password)
        {
            lock (this)
            {
                // Returning here leaves BAD_CREDENTIALS and SETTINGS_CONFIGURED unchanged, so a
                // rejected password stays blocked until different values are supplied.
                if (currentCCMCIPAddress == CCMCIPAddress && currentWebDialerAddress == WDAddress &&
                     currentWebDialerPort == WDPort && currentUserName == username && currentUserPass == password)
                {
                    //Nothing changed
                    return;
                }
                //update settings
                currentCCMCIPAddress = CCMCIPAddress;
                currentWebDialerAddress = WDAddress;
                currentWebDialerPort = WDPort;
                currentUserName = username;
                currentUserPass = password;
                // Clearing the flag lets the next retrievePhones contact the servers again with
                // the new values.
                BAD_CREDENTIALS = false;
                //Check if settings are configured
                SETTINGS_CONFIGURED = false;
                // Every value must be non-null and non-empty; for example, an empty port leaves
                // SETTINGS_CONFIGURED false, and retrievePhones then returns null.
                if (currentCCMCIPAddress != null && currentWebDialerAddress != null && currentWebDialerPort != null &&
                     currentUserName != null && currentUserPass != null && currentCCMCIPAddress.Length > 0 && currentWebDialerAddress.Length > 0
                     && currentWebDialerPort.Length > 0 && currentUserName.Length > 0 && currentUserPass.Length > 0)
                {
                    SETTINGS_CONFIGURED = true;
                }
            }
        }

        //check if pc is actually on the network
        //lets us decide if we even should query
        public bool onNetwork()
        {
            lock (this)
            {
                // GetIsNetworkAvailable only reports whether some network interface is up; it does
                // not check that the servers can be reached.
                return NetworkInterface.GetIsNetworkAvailable();
            }
        }

        //Queries the webdialer and ccmcip device service. Then checks for UPC devices and removes them
        //Finally it merges devices together and then checks to see for unsupported devices.
        public List<PhoneDetails> retrievePhones()
        {
            lock (this)
            {
                try
                {
                    // Offline gives an empty list, while failed or unconfigured queries give null,
                    // so callers can tell the two cases apart.
                    if (!onNetwork())
                    {
                        return new List<PhoneDetails>();
                    }
                    if (SETTINGS_CONFIGURED)
                    {
                        List<PhoneDetails> originalList = new List<PhoneDetails>();
                        // originalList keeps the phones from before this query, so the later
                        // checkPhones call compares the new list with them.
                        originalList.AddRange(finalPhoneList);
                        // Cleared before the query; if WebDialer fails, the method returns null
                        // and finalPhoneList stays empty, so the next getPhoneList call queries
                        // again.
                        finalPhoneList.Clear();
                        getWebDialerDevices();
                        if (webDialerQueryFailed)
                        {
                            // null covers bad credentials, a non-cluster user, a failed profile
                            // request and an exception during the WebDialer call.
                            return null;
                        }
                        // CCMCIP is queried even when it is down; ISCCMCIPServiceAvailable then
                        // decides how removeUPCDevices and mergeDevices behave.
                        getCCMCIPDevices();
                        removeUPCDevices();
                        mergeDevices();
                        // Runs on the merged list before filtering, so each device and line pair
                        // is checked only once.
                        removeDuplicateDevices();
                        // Filters the merged phones by type and makes finalPhoneList refer to the
                        // filtered list.
                        removeUnsupportedDevices();
                        // Builds finalCIPCList before isEMUser reads its count.
                        removeUnsupportedDevicesFromCIPCNoUPC();
                        //check for extension mobility user
                        if (isEMUser())
                        {
                            // The extension mobility entry is added after filtering, so
                            // checkPhones counts it when it compares old and new lists.
                            addPhone(createEMPhone());
                        }
                        // When the old and new lists hold the same device and line pairs, the old
                        // objects are put back, keeping their aliases and selection, and nothing
                        // is written.
                        if (checkPhones(originalList, finalPhoneList))
                        {
                            finalPhoneList = originalList;
                        }
                        else
                        {
                            // Aliases and selection are set before the write so that the saved
                            // phones carry both.
                            setUpAlias();
                            setSelectedDevice();
                            writePhonesOnlySettings();
                        }
                        return finalPhoneList;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch
                {
                    // Any exception in the pipeline gives the same null result as a failed query.
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns false when the counts differ; otherwise each phone in the first list must match
        /// some phone in the second on both device name and line number. Order does not matter:
        /// [A/1, B/2] and [B/2, A/1] give true.
        /// </summary>
        public bool checkPhones(List<PhoneDetails> firstPhoneList, List<PhoneDetails> secondPhoneList)
        {
            lock (this)
            {
                bool ret = true;
                if (firstPhoneList.Count != secondPhoneList.Count)
                {
                    ret = false;
                    return ret;
                }
                for (int index = 0; index < firstPhoneList.Count; index++)
                {
                    bool foundMatch = false;
                    for (int internalIndex = 0; internalIndex < secondPhoneList.Count; internalIndex++)
                    {
                        if (firstPhoneList[index].deviceName.Equals(secondPhoneList[internalIndex].deviceName) && firstPhoneList[index].lineNumber.Equals(secondPhoneList[internalIndex].lineNumber))
                        {
                            foundMatch = true;
                        }
                    }
                    if (!foundMatch)
                    {
                        ret = false;
                        return ret;
                    }
                }
                return ret;
            }
        }


        //Returns the final list
        //Will query if it is empty
        public List<PhoneDetails> getPhoneList()
        {
            lock (this)
            {
                // Only an empty or null list triggers a query; a query that fails leaves the list
                // empty, and that empty list is returned.
                if (finalPhoneList == null || finalPhoneList.Count == 0)
                {
                    retrievePhones();
                }
                return finalPhoneList;
            }
        }

        public PhoneDetails[] getPhoneArray()
        {
            lock (this)
            {
                // The lock is re-entrant, so getPhoneList can take it again on the same thread.
                PhoneDetails[] ret = getPhoneList().ToArray();
                return ret;
            }
        }

        public ArrayList getPhoneArrayList()
        {
            lock (this)
            {
                ArrayList list = new ArrayList(getPhoneList().ToArray());
                return list;
            }
        }

        //Return the info from a Phone Detail object to a less complex data structure for binding
        public PhoneDeviceInfo getPhoneDetailsInfo(PhoneDetails phone)
        {
            lock (this)
            {
                // Copies the fields needed for display and binding; controlledPhone is not carried
                // over.
                PhoneDeviceInfo info = new PhoneDeviceInfo();
                info.model = phone.phoneType;
                info.selectedNumber = phone.lineNumber;
                info.deviceName = phone.deviceName;
                info.description = phone.phoneDescription;
                info.selected = phone.softPhoneSelection;
                info.alias = phone.phoneAlias;
                info.emDevice = phone.emDevice;
                return info;
            }
        }

        /// <summary>
        /// Reads finalPhoneList as it is; unlike getPhoneList it never starts a query.
        /// </summary>
        public List<PhoneDeviceInfo> getPhoneDetailsInfoList()
        {
            lock (this)
            {
                List<PhoneDeviceInfo> ret = new List<PhoneDeviceInfo>();
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    ret.Add(getPhoneDetailsInfo(finalPhoneList[index]));
                }
                return ret;
            }
        }

        //Checks if the use is EM User
        public bool isEMUser()
        {
            lock (this)
            {
                // Any one of the three tests below sets the result to true; for example, 2 phones
                // in finalPhoneList against 3 CCMCIP phones gives true.
                ISEMUSER = false;
                if (finalPhoneList.Count < finalCIPCList.Count)
                {
                    ISEMUSER = true;
                }
                // The EMUser flag from the settings file counts only while CCMCIP is unavailable,
                // since the count comparison above then has no CCMCIP data to use.
                if (settings.EMUser && !isCCMCIPServiceAvailable())
                {
                    ISEMUSER = true;
                }
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    // An extension mobility entry already on the list also marks the user as EM.
                    if (finalPhoneList[index].phoneType.Equals("Extension Mobility Phone"))
                    {
                        ISEMUSER = true;
                    }
                }
                return ISEMUSER;
            }
        }

        //Sets up an EM phone and tells the preference window to add a field for it.      
        public bool toggleEMPhone(bool enable)
        {
            lock (this)
            {
                // The alias follows the current count: with 3 phones listed, the new entry is
                // named "Phone 4".
                if (enable)
                {
                    PhoneDetails emPhone = createEMPhone();
                    int count = finalPhoneList.Count + 1;
                    emPhone.phoneAlias = "Phone " + count;
                    addPhone(emPhone);
                    return true;
                }
                else if (!enable)
                {
                    // False when no extension mobility entry was found to remove.
                    if (destroyEMPhone()) { return true; }
                }
                return false;
            }
        }

        //checks to make sure that the following device and line number exist
        public bool IsSetPhoneOnList(String DeviceName, String lineNumber)
        {
            lock (this)
            {
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    // A phone matches only when both the device name and the line number are
                    // equal.
                    if (finalPhoneList[index].deviceName.Equals(DeviceName) && finalPhoneList[index].lineNumber.Equals(lineNumber))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //checks to make sure that the following device exists
        public bool IsSetPhoneOnList(String DeviceName)
        {
            lock (this)
            {
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    // Matches on the device name alone; setSelectedDevice uses this because
                    // selectedDeviceName holds no line number.
                    if (finalPhoneList[index].deviceName.Equals(DeviceName))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        //writes the settings
        public void writeFullPhonesSettings()
        {
            lock (this)
            {
                // Saves the phones together with the current servers and credentials, which makes
                // them the file's working values.
                if (finalPhoneList == null) { return; }
                settings.usersPhones = PreferenceUtilities.convertPhoneDetailsToPhoneDeviceInfo(finalPhoneList);
                settings.ccmcipServer = currentCCMCIPAddress;
                settings.ccmServer = currentWebDialerAddress;
                settings.ccmPort = currentWebDialerPort;
                settings.userName = currentUserName;
                settings.decodedAppPassword = currentUserPass;
                config.WriteAppSettings(settings);
                // Reloads from the file so that settings holds exactly what was written.
                settings = new ClickToCallSettings();
                settings.Clone(config.ReadAppSettings());
            }
        }

        //writes the settings
        public void writePhonesOnlySettings()
        {
            lock (this)
            {
                // An empty list is never written, so the file keeps the phones it had before.
                if (finalPhoneList != null && finalPhoneList.Count > 0)
                {
                    settings.usersPhones = PreferenceUtilities.convertPhoneDetailsToPhoneDeviceInfo(finalPhoneList);
                    ClickToCallSettings test = new ClickToCallSettings();
                    test.Clone(config.ReadAppSettings());

                    // Phones are saved only when the file's servers and credentials equal the
                    // current ones, so a list found with unsaved values does not overwrite the
                    // saved phones.
                    if (test.ccmcipServer.Equals(currentCCMCIPAddress) && test.ccmPort.Equals(currentWebDialerPort) && test.ccmServer.Equals(currentWebDialerAddress) && test.decodedAppPassword.Equals(currentUserPass) && test.userName.Equals(currentUserName))
                    {
                        config.WriteAppSettings(settings);
                        settings = new ClickToCallSettings();
                        settings.Clone(config.ReadAppSettings());
                    }
                }
            }
        }

        //returns if the ccmcip service is actually running on CUCM
        public bool isCCMCIPServiceAvailable()
        {
            lock (this)
            { 
                // Reflects the last getCCMCIPDevices call; it stays false until a CCMCIP query
                // returns devices.
                return ISCCMCIPServiceAvailable;
            }
        }

        public bool hasWebDialerQuerySucceeded()
        {
            lock (this)
            {
                return !webDialerQueryFailed;
            }
        }

        //gets the number of devices found
        public int numberOfDevices()
        {
            lock (this)
            {
                // May start a query through getPhoneList when the list is empty.
                return getPhoneList().Count;
            }
        }

        //returns the name of the device marked as selected
        //else it returns null
        public string getSelectedDeviceName()
        {
            lock (this)
            {
                // Returns the first phone marked as selected; null when the list is empty or none
                // is marked.
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    if (finalPhoneList[index].softPhoneSelection)
                    {
                        return finalPhoneList[index].deviceName;
                    }
                }
                return null;
            }
        }

        //returns the line number of the device marked as selected
        //else it returns null
        public string getSelectedLineNumber()
        {
            lock (this)
            {
                // Same search as getSelectedDeviceName, returning the line number instead.
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    if (finalPhoneList[index].softPhoneSelection)
                    {
                        return finalPhoneList[index].lineNumber;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the first phone whose device name and line number both match, or null; it reads
        /// finalPhoneList without taking the instance lock.
        /// </summary>
        public PhoneDetails getMatchingPhoneObject(String deviceName, String lineNumber)
        {
            foreach (PhoneDetails phone in finalPhoneList)
            {
                if (phone.deviceName.Equals(deviceName) && phone.lineNumber.Equals(lineNumber))
                {
                    return phone;
                }
            }
            return null;
        }


        public List<PhoneDetails> updateSelectedPhone(String deviceName, String lineNumber)
        {
            lock (this)
            {
                // An unknown pair returns null and leaves every selection as it was.
                if (!IsSetPhoneOnList(deviceName, lineNumber))
                {
                    return null;
                }
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    if (deviceName.Equals(finalPhoneList[index].deviceName) && lineNumber.Equals(finalPhoneList[index].lineNumber))
                    {
                        // Every entry that matches is selected and all others are cleared; the
                        // change stays in memory until settings are written.
                        finalPhoneList[index].softPhoneSelection = true;
                        // Recording the name lets setSelectedDevice keep this choice after the
                        // next retrievePhones.
                        selectedDeviceName = finalPhoneList[index].deviceName;
                    }
                    else
                    {
                        finalPhoneList[index].softPhoneSelection = false;
                    }
                }//end inner for loop
                return finalPhoneList;
            }
        }

        //updates phone alias
        public List<PhoneDetails> updatePhoneAlias(String deviceName, String lineNumber, String alias)
        {
            lock (this)
            {
                // Sets the alias on every matching entry; without a match the list comes back
                // unchanged.
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    if (deviceName.Equals(finalPhoneList[index].deviceName) && lineNumber.Equals(finalPhoneList[index].lineNumber))
                    {
                        finalPhoneList[index].phoneAlias = alias;
                    }
                }
                return finalPhoneList;
            }
        }



        //this function resets the lists
        public void reset()
        {

            lock (this)
            {
                // Clearing the list makes the next getPhoneList query again.
                finalPhoneList.Clear();
                // Overwrites the current addresses and credentials with the file's values, so any
                // unsaved values from updateSettings are dropped.
                getSettingsFromFile();
                // When several saved phones are marked selected, the last one wins.
                for (int index = 0; index < phoneListFromFile.Count; index++)
                {
                    if (phoneListFromFile[index].softPhoneSelection)
                    {
                        selectedDeviceName = phoneListFromFile[index].deviceName;
                    }
                }
            }

        }
        //********************** Everything Below is Private *****************************



        private void getSettingsFromFile()
        {
            lock (this)
            {
                // Settings are read through the shared config singleton.
                config = ClickToCallConfig.Instance;
                //Make copy of settings so that values from file don't matter
                settings = new ClickToCallSettings();
                settings.Clone(config.ReadAppSettings());
                //Save so that we can compare them
                currentCCMCIPAddress = settings.ccmcipServer;
                currentWebDialerAddress = settings.ccmServer;
                currentWebDialerPort = settings.ccmPort;
                currentUserName = settings.userName;
                currentUserPass = settings.decodedAppPassword;

                // Rebuilds phoneListFromFile and takes the saved selection from it.
                setUpPreconfiguredPhones(settings.usersPhones);

                // Set without checking the values, so retrievePhones will query even when the file
                // holds empty servers or credentials.
                SETTINGS_CONFIGURED = true;
            }
        }

        //Fills in the phone details list with the preconfigured ones
        //Also used the logic already setup in checking for device selection in xml file
        private List<PhoneDetails> setUpPreconfiguredPhones(ArrayList UsersPhones)
        {
            lock (this)
            {
                // Cleared first so that repeated loads do not pile up saved phones.
                phoneListFromFile.Clear();
                foreach (PhoneDeviceInfo fileTest in UsersPhones)
                {
                    PhoneDetails temp = new PhoneDetails();
                    temp.phoneType = fileTest.model;
                    temp.lineNumber = fileTest.selectedNumber;
                    temp.deviceName = fileTest.deviceName;
                    temp.phoneDescription = fileTest.description;
                    temp.phoneAlias = fileTest.alias;
                    temp.emDevice = fileTest.emDevice;
                    temp.softPhoneSelection = fileTest.selected;
                    if (fileTest.selected)
                    {
                        selectedDeviceName = fileTest.deviceName;
                    }

                    // Marks the saved phone whose device and line equal the settings' deviceName
                    // and lineNumber as the controlled phone.
                    if (fileTest.deviceName.Equals(settings.deviceName) && fileTest.selectedNumber.Equals(settings.lineNumber))
                    {
                        temp.controlledPhone = true;
                    }

                    phoneListFromFile.Add(temp);

                }

                return phoneListFromFile;
            }
        }


        //Queries the webdialer service and stores results into non-tainted list
        private List<WebDialerDeviceInfo> getWebDialerDevices()
        {
            lock (this)
            {
                // Both flags are reset at the start of each query so that earlier results do not
                // carry over.
                webDialerQueryFailed = false;
                ISEMUSER = false;

                // A new list object on each call; removeUPCDevices later edits this same object.
                originalWDList = new List<WebDialerDeviceInfo>();

                // With known bad credentials, no request is sent and the query counts as failed.
                if (!BAD_CREDENTIALS)
                {

                    try
                    {
                        if (currentWebDialerAddress != null && currentWebDialerAddress != string.Empty)
                        {
                            // The address and port are joined with a colon; for example, "ccm1"
                            // and "8443" give "ccm1:8443".
                            string url = currentWebDialerAddress + ":" + currentWebDialerPort;
                            dialer = new ClickToCallDialer(url);
                        }

                        // Reached only when no dialer was ever created; this returns without
                        // setting webDialerQueryFailed, so retrievePhones goes on with an empty
                        // WebDialer list.
                        if (dialer == null)
                        {
                            return null;
                        }

                        // The profile is requested only for a user the dialer reports as a cluster
                        // user; any other user is a failed query.
                        if (dialer.IsClusterUser(currentUserName))
                        {
                            WebDialerCredential credential = new WebDialerCredential();
                            credential.userId = currentUserName;
                            credential.password = currentUserPass;

                            webDialerGetProfileResponse = dialer.GetProfile(credential, currentUserName);

                            if (webDialerGetProfileResponse.code == WDRC_GETPROFILE.SUCCESS)
                            {
                                //make a copy of webDialerGetProfileResponse
                                if (getValidWebDialerDeviceCount(webDialerGetProfileResponse) > 0)
                                {
                                    // Once at least one device has a name other than "none", every
                                    // device in the array is processed, including those named
                                    // "none".
                                    for (int index = 0; index < webDialerGetProfileResponse.devices.Length; index++)
                                    {
                                        // A device whose lines cannot be read throws here and is
                                        // skipped, and the rest are still added.
                                        try
                                        {
                                                // The response's device object is reused, and its
                                                // lines become a one-element array holding the first
                                                // line; for example, "2001;x" becomes "2001".
                                                WebDialerDeviceInfo temp = webDialerGetProfileResponse.devices[index];
                                                string[] lines = { "" };
                                                lines[0] = getFirstLine(temp);
                                                temp.lines = lines;
                                                originalWDList.Add(temp);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            else if (webDialerGetProfileResponse.code == WDRC_GETPROFILE.AUTH_ERROR)
                            {
                                // Blocks further queries until updateSettings supplies different
                                // values.
                                BAD_CREDENTIALS = true;
                                webDialerQueryFailed = true;
                                compareWorkingSettings();
                            }
                            else
                            {
                                // Any other result code from the profile request counts as a
                                // failed query.
                                webDialerQueryFailed = true;
                            }
                        }
                        else
                        {
                            webDialerQueryFailed = true;
                        }
                    }
                    catch
                    {
                        // An exception while building the dialer or calling the service also
                        // counts as a failed query.
                        webDialerQueryFailed = true;
                    }
                }
                else
                {
                    webDialerQueryFailed = true;
                    return null;
                }
                return originalWDList;
            }
        }


        //Queries the CCMCIP device service. Checks which services is running
        //Stores results into non-tainted list
        private ArrayList getCCMCIPDevices()
        {
            lock (this)
            {
                originalCCMCIPList = new ArrayList();

                // Bad credentials from the WebDialer step skip the CCMCIP query and leave an empty
                // list.
                if (BAD_CREDENTIALS)
                {
                    return null;
                }

                CCMCIPDevices listOfCDs = null;
                try
                {
                    CCMCIPDeviceQuery query = new CCMCIPDeviceQuery();
                    // CCMCIP uses the same user name and password as WebDialer.
                    listOfCDs = query.QueryDevices(currentCCMCIPAddress, currentUserName, currentUserPass);
                    // An empty or null answer, or an exception, counts as the service being
                    // unavailable.
                    if (listOfCDs != null && listOfCDs.items.Length > 0)
                    {
                        // The service counts as available only when it returns at least one
                        // device; a null answer, an empty answer or an exception sets it false.
                        ISCCMCIPServiceAvailable = true;
                        for (int index = 0; index < listOfCDs.items.Length; index++)
                        {
                            WebDialerDeviceInfo temp = new WebDialerDeviceInfo();
                            temp.name = listOfCDs.items[index].name;
                            temp.lines = null;
                            try
                            {
                                // The CCMCIPDevice objects are stored as they are; later steps
                                // cast them back.
                                originalCCMCIPList.Add(listOfCDs.items[index]);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        ISCCMCIPServiceAvailable = false;
                    }
                }
                catch (Exception)
                {
                    ISCCMCIPServiceAvailable = false;
                }
                return originalCCMCIPList;
            }
        }


        //This function uses the tainted WDList and CCMCIP list to inturn create untained lists 
        //that have everything but UPC devices
        private void removeUPCDevices()
        {
            lock (this)
            {
                // These are the same list objects, not copies, so the removals below also shorten
                // the original lists.
                WDListNoUPC = originalWDList;
                CCMCIPListNoUPC = originalCCMCIPList;

                // With CCMCIP data, a UPC device is removed from both lists only when WebDialer
                // also lists its name; for example, CCMCIP "UPCUSER1" with a WebDialer entry of
                // that name is removed from both, while a UPC device without a WebDialer match
                // stays in the CCMCIP list.
                if (ISCCMCIPServiceAvailable)
                {
                    for (int index = 0; index < CCMCIPListNoUPC.Count; index++)
                    {
                        if (((CCMCIPDevice)CCMCIPListNoUPC[index]).name.StartsWith(UPC_START_DEVICE_NAME) ||
                            ((CCMCIPDevice)CCMCIPListNoUPC[index]).model.Equals(UPC_COMMUNICATOR_PHONE_TYPE))
                        {
                            String testName = ((CCMCIPDevice)CCMCIPListNoUPC[index]).name;
                            for (int inner = 0; inner < WDListNoUPC.Count; inner++)
                            {
                                if (WDListNoUPC[inner].name.Equals(testName))
                                {
                                    WDListNoUPC.RemoveAt(inner);
                                    CCMCIPListNoUPC.RemoveAt(index);
                                    // Stepping back after a removal makes the loop check the
                                    // element that moved into this index.
                                    index--;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    //remove UPC devices from WD list
                    for (int index = 0; index < WDListNoUPC.Count; index++)
                    {
                        // Without CCMCIP there is no model, so the name prefix is the only test.
                        if (WDListNoUPC[index].name.StartsWith(UPC_START_DEVICE_NAME))
                        {
                            WDListNoUPC.RemoveAt(index);
                            index--;
                        }
                    }
                }
            }
        }

        //If CCMCIP is reachable then WD and CCMCIP are merged
        //if not phones are extracted from WD list alone
        private List<PhoneDetails> mergeDevices()
        {
            lock (this)
            {
                // A new list on each merge, so phones from earlier queries do not remain.
                listWithUnsupportedPhones = new List<PhoneDetails>();

                if (ISCCMCIPServiceAvailable)
                {
                    // With CCMCIP, each WebDialer device becomes a phone, and model and
                    // description are filled in from the CCMCIP device of the same name when there
                    // is one.
                    for (int index = 0; index < WDListNoUPC.Count; index++)
                    {
                        PhoneDetails temp = new PhoneDetails();
                        temp.deviceName = WDListNoUPC[index].name;
                        // The line is the single first line that getWebDialerDevices stored.
                        temp.lineNumber = WDListNoUPC[index].lines[0];
                        for (int inner = 0; inner < CCMCIPListNoUPC.Count; inner++)
                        {
                            if (((CCMCIPDevice)CCMCIPListNoUPC[inner]).name.Equals(temp.deviceName))
                            {
                                temp.phoneType = ((CCMCIPDevice)CCMCIPListNoUPC[inner]).model;
                                temp.phoneDescription = ((CCMCIPDevice)CCMCIPListNoUPC[inner]).description;
                                temp.controlledPhone = false;
                                temp.emDevice = false;
                                temp.softPhoneSelection = false;
                            }
                        }//end inner for loop
                        listWithUnsupportedPhones.Add(temp);
                    }
                }
                else
                {
                    // Without CCMCIP, only the device name and line number are filled in.
                    for (int index = 0; index < WDListNoUPC.Count; index++)
                    {
                        PhoneDetails temp = new PhoneDetails();
                        temp.deviceName = WDListNoUPC[index].name;
                        temp.lineNumber = WDListNoUPC[index].lines[0];
                        listWithUnsupportedPhones.Add(temp);
                    }
                }
                return listWithUnsupportedPhones;
            }
        }

        //removes duplicates that could show from both WD list and CCMCIP list
        private List<PhoneDetails> removeDuplicateDevices()
        {
            lock (this)
            {
                // Entries with the same device name and line number as the entry at the current
                // index are removed, so the first occurrence stays.
                for (int index = 0; index < listWithUnsupportedPhones.Count; index++)
                {
                    PhoneDetails testObject = listWithUnsupportedPhones[index];
                    for (int inner = 0; inner < listWithUnsupportedPhones.Count; inner++)
                    {
                        if (testObject.deviceName.Equals(listWithUnsupportedPhones[inner].deviceName) && testObject.lineNumber.Equals(listWithUnsupportedPhones[inner].lineNumber))
                        {
                            if (index != inner)
                            {
                                listWithUnsupportedPhones.RemoveAt(inner);
                            }
                        }
                    }
                }
                return listWithUnsupportedPhones;
            }
        }

        private List<PhoneDetails> removeUnsupportedDevicesFromCIPCNoUPC()
        {
            lock (this)
            {
                // Rebuilt on each query from the CCMCIP devices left after UPC removal, holding
                // only type and name.
                finalCIPCList.Clear();

                for (int index = 0; index < CCMCIPListNoUPC.Count; index++)
                {
                    PhoneDetails temp = new PhoneDetails();
                    temp.phoneType = ((CCMCIPDevice)CCMCIPListNoUPC[index]).model;
                    temp.deviceName = ((CCMCIPDevice)CCMCIPListNoUPC[index]).name;
                    finalCIPCList.Add(temp);
                }
                // The unsupported phone types are read again from the config on each call.
                UnsupportedPhones unsupportedPhones = ClickToCallConfig.Instance.ReadUnsupportedPhones();
                List<PhoneDetails> removalList = new List<PhoneDetails>();
                // Matches are collected first and removed afterwards, so the list is not shortened
                // while it is being indexed.
                for (int outter = 0; outter < finalCIPCList.Count; outter++)
                {
                    for (int inner = 0; inner < unsupportedPhones.phones.Length; inner++)
                    {
                        if (finalCIPCList[outter].phoneType.Equals(unsupportedPhones.phones[inner].getPhoneType()))
                        {
                            removalList.Add(finalCIPCList[outter]);
                        }
                    }
                }

                for (int index = 0; index < removalList.Count; index++)
                {
                    finalCIPCList.Remove(removalList[index]);
                }
                return finalCIPCList;
            }
        }

        //Removes unsupported devices specified in our Unsupported Phone xml file
        private List<PhoneDetails> removeUnsupportedDevices()
        {
            lock (this)
            {
                // finalPhoneList now refers to the merged list object, so the removals below
                // change that list.
                finalPhoneList = listWithUnsupportedPhones;
                UnsupportedPhones unsupportedPhones = ClickToCallConfig.Instance.ReadUnsupportedPhones();
                List<PhoneDetails> removalList = new List<PhoneDetails>();
                for (int outter = 0; outter < finalPhoneList.Count; outter++)
                {
                    for (int inner = 0; inner < unsupportedPhones.phones.Length; inner++)
                    {
                        // A phone is unsupported when its type equals the type of any entry in the
                        // unsupported phones file.
                        if (finalPhoneList[outter].phoneType.Equals(unsupportedPhones.phones[inner].getPhoneType()))
                        {
                            removalList.Add(finalPhoneList[outter]);
                        }
                    }
                }

                // Remove deletes the first equal element, one time for each collected match.
                for (int index = 0; index < removalList.Count; index++)
                {
                    finalPhoneList.Remove(removalList[index]);
                }
                return finalPhoneList;
            }
        }

        //This function will make sure that we have one device selected to start CTC with.
        private void setSelectedDevice()
        {
            lock (this)
            {
                bool needNewSelection = false;
                bool setSelectedDevice = false;

                // A new selection is needed when none was recorded or when the recorded device is
                // no longer on the list.
                if (selectedDeviceName == null || selectedDeviceName.Length == 0)
                {
                    needNewSelection = true;
                }
                else
                {
                    if (!IsSetPhoneOnList(selectedDeviceName))
                    {
                        needNewSelection = true;
                    }
                }
                //selecting on Soft Phone Always First if set
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    // When a new selection is needed, the first IP Communicator phone is picked;
                    // for example, if the saved device is gone and the list is [desk phone, IP
                    // Communicator], the IP Communicator becomes selected and controlled.
                    if (needNewSelection && (finalPhoneList[index].phoneType.Equals(IP_COMMUNICATOR_PHONE_TYPE))
                        && !setSelectedDevice)
                    {
                        finalPhoneList[index].softPhoneSelection = true;
                        finalPhoneList[index].controlledPhone = true;
                        selectedDeviceName = finalPhoneList[index].deviceName;
                        setSelectedDevice = true;
                    }
                    else if (selectedDeviceName != null && selectedDeviceName.Equals(finalPhoneList[index].deviceName))
                    {
                        // The saved device keeps its selection; every entry with that device name
                        // is marked.
                        finalPhoneList[index].softPhoneSelection = true;
                        finalPhoneList[index].controlledPhone = true;
                        setSelectedDevice = true;
                    }
                    else
                    {
                        // All other phones lose both selection and control, so at most the chosen
                        // device is marked.
                        finalPhoneList[index].softPhoneSelection = false;
                        finalPhoneList[index].controlledPhone = false;
                    }

                }
                // With no IP Communicator and no surviving saved device, the first phone is
                // selected; selectedDeviceName is not updated here.
                if (!setSelectedDevice)
                {
                    finalPhoneList[0].softPhoneSelection = true;
                    finalPhoneList[0].controlledPhone = true;
                }
            }
        }

        //Creates an ExtensionMobilityPhone CCMCIP Object
        private PhoneDetails createEMPhone()
        {
            lock (this)
            {
                // Type and device name are the same fixed string; isEMUser and destroyEMPhone look
                // for it in phoneType.
                PhoneDetails emPhone = new PhoneDetails();
                emPhone.phoneType = "Extension Mobility Phone";
                emPhone.lineNumber = "EM Line";
                emPhone.deviceName = "Extension Mobility Phone";
                emPhone.emDevice = true;
                emPhone.softPhoneSelection = false;
                return emPhone;
            }
        }

        //removes the EM phone object from the list
        private bool destroyEMPhone()
        {
            lock (this)
            {
                // True when at least one extension mobility entry was removed.
                bool ret = false;
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    if (finalPhoneList[index].phoneType.Equals("Extension Mobility Phone"))
                    {
                        finalPhoneList.RemoveAt(index);
                        ret = true;
                    }
                }
                return ret;
            }
        }


        //function to add a new phone to the list
        private List<PhoneDetails> addPhone(PhoneDetails phone)
        {
            lock (this)
            {
                // A phone whose type is listed as unsupported is not added, and the list comes
                // back unchanged.
                UnsupportedPhones unsupportedPhones = ClickToCallConfig.Instance.ReadUnsupportedPhones();
                for (int index = 0; index < unsupportedPhones.phones.Length; index++)
                {
                    if (phone.phoneType.Equals(unsupportedPhones.phones[index].getPhoneType()))
                    {
                        return finalPhoneList;
                    }
                }
                // An entry already on the list, as List.Contains decides, is not added again.
                if (finalPhoneList.Contains(phone))
                {
                    return finalPhoneList;
                }
                else
                {
                    finalPhoneList.Add(phone);
                }
                return finalPhoneList;
            }
        }

        private void setUpAlias()
        {
            lock (this)
            {
                // For each phone, a saved alias for the same device name is copied unless the
                // saved one is a default name.
                for (int index = 0; index < finalPhoneList.Count; index++)
                {
                    String tempDName = finalPhoneList[index].deviceName;
                    for (int inner = 0; inner < phoneListFromFile.Count; inner++)
                    {
                        if (tempDName.Equals(phoneListFromFile[inner].deviceName))
                        {
                            if (!PreferenceUtilities.isAliasDefaultNameUsed(phoneListFromFile[inner]))
                            {
                                finalPhoneList[index].phoneAlias = phoneListFromFile[inner].phoneAlias;
                            }
                        }
                    }
                    // Phones left without an alias, or with a default one, get "Phone " and their
                    // position from 1; for example, the third phone becomes "Phone 3".
                    if (finalPhoneList[index].phoneAlias == null || PreferenceUtilities.isAliasDefaultNameUsed(finalPhoneList[index]))
                    {
                        finalPhoneList[index].phoneAlias = "Phone " + (index + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the current servers and credentials equal the values held in settings,
        /// which were last loaded from the file.
        /// </summary>
        private bool compareWorkingSettings()
        {
            lock (this)
            {
                ClickToCallSettings currentSettings = new ClickToCallSettings();
                currentSettings.Clone(config.ReadAppSettings());
                if (currentCCMCIPAddress.Equals(settings.ccmcipServer) && currentWebDialerPort.Equals(settings.ccmPort) && currentWebDialerAddress.Equals(settings.ccmServer) && currentUserPass.Equals(settings.decodedAppPassword) && currentUserName.Equals(settings.userName))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Counts devices whose name is not "none"; getWebDialerDevices adds devices only when this
        /// is above zero.
        /// </summary>
        private int getValidWebDialerDeviceCount(WebDialerProfileResponse webDialerGetProfileResponse)
        {
            lock (this)
            {
                int count = 0;
                foreach (WebDialerDeviceInfo device in webDialerGetProfileResponse.devices)
                {
                    if (!device.name.Equals("none"))
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Returns the first line trimmed and cut at the first ';'; for example, " 2001 ;x" gives
        /// "2001". Split always returns at least one element, so the length test always passes.
        /// </summary>
        private String getFirstLine(WebDialerDeviceInfo device)
        {
            lock (this)
            {
                String ret = string.Empty;
                String [] sections = device.lines[0].Split(';');
                if (sections.Length > 0)
                {
                    ret = sections[0].Trim();
                }
                return ret;
            }
        }

    }//end class
}//end namespace
