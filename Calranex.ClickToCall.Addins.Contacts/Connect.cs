/*
 * Adds a Call submenu to Outlook's explorer context menu when the first selected item is a
 * contact. OnConnection hooks the explorer's command bars, and every OnUpdate they raise rebuilds
 * the menu through CommandBars_OnUpdate: RefreshMenu removes the previous popup, then AddMenu adds
 * one button per non-empty phone field plus an edit button. The rebuild is skipped while an Outbox
 * folder is shown. A number button finds its ContactNumberDetails in ContactPhoneList by tag, and
 * the edit button passes that same list to a dialog. Both place calls through clickToCallComApi,
 * which OnStartupComplete creates.
 */
using Extensibility;
using System;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Collections.Generic;
using Calranex.ClickToCall.Common;
using MelroRa;
using Microsoft.Win32;
using System.Reflection;
using System.Globalization;
using System.Resources;
using log4net;

namespace Calranex.ClickToCall.Addins.Contacts
{
    /// <summary>
    /// The Guid and ProgId are the identity COM uses to create this class as an Office add-in, so
    /// changing either makes it a different COM class.
    /// </summary>
    [GuidAttribute("65B6D25F-94FA-4364-B160-3D8EE0D8F336"), ProgId("MelroRa.Connect")]
    public class Connect : Extensibility.IDTExtensibility2
    {
        #region log4net
        // Use a static field to get our logger.
        private static readonly ILog log = LogManager.GetLogger
        (
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType
        );
        #endregion

        #region Private Fields
        /// <summary>
        /// Assign only through ExplorerBars, so the OnUpdate handler moves along with the value.
        /// </summary>
        private CommandBars _commandBars;
        /// <summary>
        /// Assign only through Explorer, so the Activate and Close handlers move along with the
        /// value.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.ExplorerClass _activeExplorer;
        /// <summary>
        /// True while this code edits a bar, and CommandBars_OnUpdate returns at once while it is
        /// set.
        /// </summary>
        private bool _changingBar;
        #endregion

        #region Private Members
        private Microsoft.Office.Interop.Outlook.Application outlookApp;
        private COMAddIn addInInstance;
        /// <summary>
        /// Passed for the optional parameters of Controls.Add, so that COM uses its defaults for
        /// them.
        /// </summary>
        private object missing = System.Reflection.Missing.Value;
        /// <summary>
        /// Kept in a field so that ExplorerBars adds and removes one and the same delegate
        /// instance.
        /// </summary>
        private _CommandBarsEvents_OnUpdateEventHandler contextWatcher;
        /// <summary>
        /// Holds one entry per number button in the current popup, in button order.
        /// callButton_Click searches it and the edit dialog receives it, and it is cleared at each
        /// rebuild.
        /// </summary>
        private List<ContactNumberDetails> ContactPhoneList;
        private _CommandBarButtonEvents_ClickEventHandler CallNumberEvent;
        private _CommandBarButtonEvents_ClickEventHandler CallWithEditEvent;
        private CommandBars OutlookBars;
        /// <summary>
        /// The explorer's "Context Menu" bar, fetched again on every update.
        /// </summary>
        private CommandBar ContextBar;
        private CommandBarControls ContextBarControls;
        /// <summary>
        /// The popup added on the last rebuild, which RefreshMenu deletes before AddMenu replaces
        /// it.
        /// </summary>
        private CommandBarControl ContextBarControl;
        private CommandBar CallBar;
        private CommandBarControls CallBarControls;
        /// <summary>
        /// Number buttons still hooked to CallNumberEvent, kept so that RefreshMenu can unhook
        /// them.
        /// </summary>
        private List<CommandBarControl> CallBarControlList;
        private CommandBarPopup popup;
        private CommandBarControl CallWithEditBarControl;
        /// <summary>
        /// These two fields are written by ChangingBar(false) and read back by ChangingBar(true).
        /// Each holds only one saved value, so the calls must come in false/true pairs and must not
        /// nest.
        /// </summary>
        private bool barIsProtected = false;
        private bool wasChangingBar = false;
        /// <summary>
        /// A path under HKEY_LOCAL_MACHINE, read by ClickToCallLocaleValue.
        /// </summary>
        private static string calranexUCPolicyKey = @"SOFTWARE\Calranex\ClickToCall";
        /// <summary>
        /// This static initializer reads the policy key above, so calranexUCPolicyKey must stay
        /// declared before this field. Static fields are initialized in textual order, and moving
        /// it below would leave the key null when this runs.
        /// </summary>
        private static CultureInfo currentCulture = new CultureInfo(ClickToCallLocaleValue);
        /// <summary>
        /// Both click handlers place their calls through this instance.
        /// </summary>
        private ClickToCallCOMAPI clickToCallComApi;

        /// <summary>
        /// Looks up the captions named by ConnectResourceKey under this base name in this
        /// assembly's resources, always with currentCulture.
        /// </summary>
        private static ResourceManager locresources = new ResourceManager
            (
            "Calranex.ClickToCall.Addins.Contacts.Connect",
            Assembly.GetExecutingAssembly()
            );

        #endregion

        /// <summary>
        /// Each delegate is built once here, so every later += and -= uses the same instance.
        /// </summary>
        public Connect()
        {
            contextWatcher = new _CommandBarsEvents_OnUpdateEventHandler(CommandBars_OnUpdate);
            ContactPhoneList = new List<ContactNumberDetails>();
            CallBarControlList = new List<CommandBarControl>();
            CallNumberEvent = new _CommandBarButtonEvents_ClickEventHandler(callButton_Click);
            CallWithEditEvent = new _CommandBarButtonEvents_ClickEventHandler(callWithEdit_Click);
        }

        #region Public Properties
        /// <summary>
        /// Reads the Language value under the policy key and returns it as a culture ID, or 1033 on
        /// any failure. A missing key leaves k null. A missing value returns the boxed int default,
        /// which the string cast rejects. A DWORD value or a non-numeric string also fails. All of
        /// these exceptions are swallowed, and the result stays 1033. A string value of "1031"
        /// yields 1031.
        /// </summary>
        public static int ClickToCallLocaleValue
        {
            get
            {
                int result = 1033;

                try
                {
                    using (RegistryKey k = Registry.LocalMachine.OpenSubKey(calranexUCPolicyKey))
                    {
                        string localeString = (string)k.GetValue("Language", 1033);
                        result = int.Parse(localeString);
                    }
                }
                catch (Exception) {}

                return result;
            }
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Assigning moves the Activate and Close handlers from the old explorer to the new one.
        /// Assigning null only unhooks them, as OnBeginShutdown does.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.ExplorerClass Explorer
        {
            get
            {
                return _activeExplorer;
            }
            set
            {
                if (_activeExplorer != null)
                {
                    _activeExplorer.ExplorerEvents_Event_Activate -= _activeExplorer_ExplorerEvents_Event_Activate;
                    _activeExplorer.ExplorerEvents_Event_Close -= _activeExplorer_ExplorerEvents_Event_Close;
                }
                _activeExplorer = value;
                if (_activeExplorer != null)
                {
                    _activeExplorer.ExplorerEvents_Event_Activate += _activeExplorer_ExplorerEvents_Event_Activate;
                    _activeExplorer.ExplorerEvents_Event_Close += _activeExplorer_ExplorerEvents_Event_Close;
                }
            }
        }

        /// <summary>
        /// Only the bars held here raise CommandBars_OnUpdate. Assigning null unhooks the handler.
        /// </summary>
        private Microsoft.Office.Core.CommandBars ExplorerBars
        {
            get
            {
                return _commandBars;
            }
            set
            {
                if (_commandBars != null)
                    _commandBars.OnUpdate -= contextWatcher;
                _commandBars = value;
                if (_commandBars != null)
                    _commandBars.OnUpdate += contextWatcher;
            }
        }
        #endregion

        #region Interface Members
        /// <summary>
        /// Acts only when the host is Outlook. Any failure is logged and swallowed, so Explorer or
        /// ExplorerBars may stay null, and then no menu is built until the Activate handler fills
        /// ExplorerBars.
        /// </summary>
        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering OnConnection");

            if (application is Microsoft.Office.Interop.Outlook.Application)
            {
                try
                {
                    if(log.IsDebugEnabled)
                        log.DebugFormat(application.ToString());
                    outlookApp = application as Microsoft.Office.Interop.Outlook.Application;

                    if(log.IsDebugEnabled)
                        log.DebugFormat(addInInst.ToString());
                    addInInstance = addInInst as COMAddIn;

                    // Explorer is set first so that Activate gets hooked even if reading the bars
                    // fails. When ActiveExplorer returns null, the next line throws, and the
                    // general catch below logs it.
                    Explorer = outlookApp.ActiveExplorer() as Outlook.ExplorerClass;
                    ExplorerBars = outlookApp.ActiveExplorer().CommandBars;
                }
                catch (COMException comException)
                {
                    if (log.IsDebugEnabled)
                        log.DebugFormat(comException.Message);
                }
                catch (Exception e)
                {
                    if (log.IsDebugEnabled)
                        log.DebugFormat(e.Message);
                }
            }

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting OnConnection");
        }

        /// <summary>
        /// Only logs. The event handlers are released in OnBeginShutdown instead.
        /// </summary>
        public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering OnDisconnection");
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting OnDisconnection");
        }

        public void OnAddInsUpdate(ref Array custom)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering OnAddInsUpdate");
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting OnAddInsUpdate");
        }

        public void OnStartupComplete(ref Array custom)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering OnStartupComplete");
            // This is the one instance the click handlers use, and it is replaced only if startup
            // completes again.
            clickToCallComApi = new ClickToCallCOMAPI();
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting OnStartupComplete");
        }

        public void OnBeginShutdown(ref Array custom)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering OnBeginShutdown");
            // Nulling these through the properties unhooks Activate, Close and OnUpdate, so none
            // of the handlers runs while Outlook shuts down.
            Explorer = null;
            ExplorerBars = null;
            outlookApp = null;
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting OnBeginShutdown");
        }
        #endregion

        #region Event Watcher Handling
        /// <summary>
        /// Rebuilds the call submenu every time Outlook updates its command bars. _changingBar is set
        /// while this code edits the context bar, and those edits raise OnUpdate again. Returning
        /// early stops that recursion.
        /// </summary>
        private void CommandBars_OnUpdate()
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering CommandBars_OnUpdate");

            if (_changingBar)
            {
                return;
            }

            try
            {
                // No menu is built while the current folder's path contains the default Outbox
                // path.
                if (!isOutboxFolderSelected())
                {
                    try
                    {
                        // If the lookup raises TargetInvocationException it is ignored, and
                        // ContextBar keeps whatever it held from an earlier update.
                        ContextBar = _activeExplorer.CommandBars["Context Menu"];
                    }
                    catch (System.Reflection.TargetInvocationException) {}
                    if (ContextBar != null)
                    {
                        // Only the first selected item is checked. When it is not a contact,
                        // neither RefreshMenu nor AddMenu runs. An empty selection makes the index
                        // throw, and that is caught below.
                        Microsoft.Office.Interop.Outlook.ContactItem contact = getContact(_activeExplorer);
                        if (contact != null)
                        {
                            // RefreshMenu must run first, because AddMenu overwrites
                            // ContextBarControl and the old popup could then no longer be reached
                            // to delete it.
                            RefreshMenu();
                            AddMenu(contact);
                        }
                    }
                }
            }
            catch (COMException e)
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat(e.Message);
            }
            catch (System.ArgumentException) { /* don't worry about this argument exception, it happens sometimes when menu items dont exists in debug mode */ }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat(e.Message);
            }

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting CommandBars_OnUpdate");
        }

        /// <summary>
        /// Deletes the previous call popup and unhooks the click handler from every previous call
        /// button before the list is cleared. A button that still held CallNumberEvent would keep
        /// firing after it left the list.
        /// </summary>
        private void RefreshMenu() 
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering RefreshMenu");
            
            ContactPhoneList.Clear();
            ChangingBar(ContextBar, false);
            if (ContextBarControl != null) ContextBarControl.Delete(true);
            // Each control in the list was added as msoControlButton, so the cast in this loop
            // holds.
            foreach (CommandBarButton control in CallBarControlList) 
            {
                control.Click -= CallNumberEvent;
            }
            CallBarControlList.Clear();
            ChangingBar(ContextBar, true);

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting RefreshMenu");
        }

        /// <summary>
        /// Adds a popup to the context bar and fills its own CommandBar with number buttons, then
        /// the edit button. The popup is deleted again if it ends up with no controls. Runs between
        /// a ChangingBar false/true pair, like RefreshMenu.
        /// </summary>
        private void AddMenu(Microsoft.Office.Interop.Outlook.ContactItem contact)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering AddMenu");

            ContactPhoneList.Clear();
            ChangingBar(ContextBar, false);
            ContextBarControls = ContextBar.Controls;
            // The last argument, true, makes the control temporary, so Office does not keep it
            // after Outlook closes.
            ContextBarControl = ContextBarControls.Add(MsoControlType.msoControlPopup, missing, missing, missing, true);
            ContextBarControl.Caption = locresources.GetString(ConnectResourceKey.CALL_CAPTION, currentCulture);
            ContextBarControl.BeginGroup = true;
            popup = (CommandBarPopup)ContextBarControl;
            CallBar = popup.CommandBar;

            addCallButtons(contact);
            addCallWithEditButton();

            if (CallBar.Controls.Count == 0) ContextBarControl.Delete(true);

            ChangingBar(ContextBar, true);
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting AddMenu");
        }

        /// <summary>
        /// Wraps edits to a bar. Call it with false before changing the bar and with true
        /// afterwards. The false call sets _changingBar so the edits are not re-entered through
        /// OnUpdate, and it clears msoBarNoCustomize, because Office refuses to add controls to a
        /// bar that forbids customization. The true call puts both back.
        /// </summary>
        private void ChangingBar(CommandBar bar, bool restore) 
        {
            if (restore) 
            {
                // Restoring the saved value rather than plain false leaves the flag set if it was
                // already set before the edit began.
                _changingBar = wasChangingBar;
                if (barIsProtected) 
                {
                    bar.Protection = bar.Protection | Microsoft.Office.Core.MsoBarProtection.msoBarNoCustomize;
                }
            }
            else 
            {
                wasChangingBar = _changingBar;
                _changingBar = true;
                // The bitwise test and clear touch only msoBarNoCustomize, so any other protection
                // flags on the bar are kept, and the flag is put back only when it was set at the
                // start.
                barIsProtected = (bar.Protection & MsoBarProtection.msoBarNoCustomize) == MsoBarProtection.msoBarNoCustomize;
                if (barIsProtected)
                {
                    bar.Protection &= ~Microsoft.Office.Core.MsoBarProtection.msoBarNoCustomize;
                }
            }
        }

        /// <summary>
        /// Appends the edit button after the number buttons, with a separator before it. Its icon
        /// and mask are taken from a hidden image form and converted to IPictureDisp before that
        /// form is disposed.
        /// </summary>
        private void addCallWithEditButton()
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering addCallWithEditButton");
            System.Drawing.Image pictureClickToCall;
            System.Drawing.Image pictureClickToCallMask;
            CommandBarButton CallWithEditControl;
            CallBarControls = CallBar.Controls;

            CallWithEditBarControl = CallBarControls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
            CallWithEditBarControl.Caption = locresources.GetString(ConnectResourceKey.CALL_WITH_EDIT_WITH_DOTS, currentCulture);
            ImageContainerForm frm = new ImageContainerForm();
            pictureClickToCall = frm.pictureBoxClickToCall.Image;
            pictureClickToCallMask = frm.pictureBoxClickToCallMask.Image;
            stdole.IPictureDisp pictureDisp = ConvertImage.ImageToIPicture(pictureClickToCall);
            stdole.IPictureDisp pictureDispMask = ConvertImage.ImageToIPicture(pictureClickToCallMask);
            frm.Dispose();

            CallWithEditBarControl.BeginGroup = true;
            CallWithEditControl = (CommandBarButton)CallWithEditBarControl;
            CallWithEditControl.Click += CallWithEditEvent;

            CallWithEditControl.Style = MsoButtonStyle.msoButtonIconAndCaption;
            CallWithEditControl.Picture = pictureDisp;
            CallWithEditControl.Mask = pictureDispMask;
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting addCallWithEditButton");
        }

        /// <summary>
        /// Opens the edit dialog over the current ContactPhoneList. Only OK places a call, using
        /// the number, type and name that the dialog returns. Any other result just disposes the
        /// form.
        /// </summary>
        private void callWithEdit_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering callWithEdit_Click");

            EditNumberForm editForm = new EditNumberForm(currentCulture, ContactPhoneList);

            if (editForm.ShowDialog() == DialogResult.OK)
            {
                clickToCallComApi.MakeCall(editForm.PhoneNumber, editForm.PhoneType, editForm.ContactName);
            }
            editForm.Dispose();

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting callWithEdit_Click");
        }

        /// <summary>
        /// Tries ten phone fields in a fixed order, which becomes the order of the buttons in the
        /// popup, and addCallButton skips the empty ones. Home numbers get the home icon, mobile
        /// and car numbers get the mobile icon, and every other field gets the business icon.
        /// </summary>
        private void addCallButtons(Microsoft.Office.Interop.Outlook.ContactItem contact)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering addCallButtons ");

            // The form only holds the embedded icons, and each image is converted before the form
            // is disposed.
            ImageContainerForm frm = new ImageContainerForm();
            System.Drawing.Image pictureHome = frm.pictureBoxHome.Image;
            System.Drawing.Image pictureHomeMask = frm.pictureBoxHomeMask.Image;
            System.Drawing.Image pictureBusiness = frm.pictureBoxBusiness.Image;
            System.Drawing.Image pictureBusinessMask = frm.pictureBoxBusinessMask.Image;
            System.Drawing.Image pictureMobile = frm.pictureBoxMobile.Image;
            System.Drawing.Image pictureMobileMask = frm.pictureBoxMobileMask.Image;

            stdole.IPictureDisp pictureHomeDisp = ConvertImage.ImageToIPicture(pictureHome);
            stdole.IPictureDisp pictureHomeDispMask = ConvertImage.ImageToIPicture(pictureHomeMask);
            stdole.IPictureDisp pictureBusinessDisp = ConvertImage.ImageToIPicture(pictureBusiness);
            stdole.IPictureDisp pictureBusinessDispMask = ConvertImage.ImageToIPicture(pictureBusinessMask);
            stdole.IPictureDisp pictureMobileDisp = ConvertImage.ImageToIPicture(pictureMobile);
            stdole.IPictureDisp pictureMobileDispMask = ConvertImage.ImageToIPicture(pictureMobileMask);
            frm.Dispose();

            string businessString = locresources.GetString(ConnectResourceKey.CALL_BUSINESS, currentCulture);
            addCallButton(businessString, contact.BusinessTelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Business

            string businessString2 = locresources.GetString(ConnectResourceKey.CALL_BUSINESS_II, currentCulture);
            addCallButton(businessString2, contact.Business2TelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Business 2

            string homeString = locresources.GetString(ConnectResourceKey.CALL_HOME, currentCulture);            
            addCallButton(homeString, contact.HomeTelephoneNumber, contact, pictureHomeDisp, pictureHomeDispMask); // Home

            string homeString2 = locresources.GetString(ConnectResourceKey.CALL_HOME_II, currentCulture);
            addCallButton(homeString2, contact.Home2TelephoneNumber, contact, pictureHomeDisp, pictureHomeDispMask); // Home 2

            string mobileString = locresources.GetString(ConnectResourceKey.CALL_MOBILE, currentCulture);
            addCallButton(mobileString, contact.MobileTelephoneNumber, contact, pictureMobileDisp, pictureMobileDispMask); // Mobile

            string companyString = locresources.GetString(ConnectResourceKey.CALL_COMPANY, currentCulture);
            addCallButton(companyString, contact.CompanyMainTelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Company

            string carString = locresources.GetString(ConnectResourceKey.CALL_CAR, currentCulture);
            addCallButton(carString, contact.CarTelephoneNumber, contact, pictureMobileDisp, pictureMobileDispMask); // Car

            string assistantString = locresources.GetString(ConnectResourceKey.CALL_ASSISTANT, currentCulture);
            addCallButton(assistantString, contact.AssistantTelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Assistant

            string primaryString = locresources.GetString(ConnectResourceKey.CALL_PRIMARY, currentCulture);
            addCallButton(primaryString, contact.PrimaryTelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Primary

            string callbackString = locresources.GetString(ConnectResourceKey.CALL_CALLBACK, currentCulture);
            addCallButton(callbackString, contact.CallbackTelephoneNumber, contact, pictureBusinessDisp, pictureBusinessDispMask); // Callback

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting addCallButtons");
        }

        /// <summary>
        /// Adds a button only when the number is neither null nor "", so a number made only of
        /// spaces still gets one. The caption is the label, then the number in parentheses: label
        /// "Mobile" with number "123" gives "Mobile (123)".
        /// </summary>
        private void addCallButton(string label, string phoneNumber, Microsoft.Office.Interop.Outlook.ContactItem contact, stdole.IPictureDisp picture, stdole.IPictureDisp pictureMask)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering addCallButton: Adding " + label + " " + phoneNumber);

            if (phoneNumber != null && phoneNumber != "")
            {
                CommandBarButton controlButton;

                CallBarControls = CallBar.Controls;
                CommandBarControl control = CallBarControls.Add(MsoControlType.msoControlButton, missing, missing, missing, true);
                control.Caption = label + " (" + phoneNumber + ")";
                // The name falls back from LastNameAndFirstName to FileAs, then to CompanyName,
                // but only when each earlier field is null, so an empty string is kept as it is.
                // When all three are null, the name stays null.
                string name = contact.LastNameAndFirstName;
                if ((contact.LastNameAndFirstName == null) && (contact.FileAs != null))
                {
                    name = contact.FileAs;
                }
                else if ((contact.LastNameAndFirstName == null) && (contact.FileAs == null) && (contact.CompanyName != null))
                {
                    name = contact.CompanyName;
                }

                ContactNumberDetails cnd = new ContactNumberDetails(name, phoneNumber, label);

                // The list entry and its button are linked only by the tag, which callButton_Click
                // compares with the clicked button's Tag.
                ContactPhoneList.Add(cnd);
                CallBarControlList.Add(control);
                // Tags must differ between buttons in one popup, because callButton_Click stops at
                // the first entry that matches.
                control.Tag = cnd.tag;
                controlButton = (CommandBarButton)control;
                controlButton.Click += CallNumberEvent;

                // Without both the picture and the mask, the button keeps its default style.
                if (picture != null && pictureMask != null)
                {
                    controlButton.Style = MsoButtonStyle.msoButtonIconAndCaption;
                    controlButton.Picture = picture;
                    controlButton.Mask = pictureMask;
                }
            }

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting addCallButton");
        }

        /// <summary>
        /// Finds the first ContactPhoneList entry whose tag compares equal to the button's Tag
        /// using string.CompareTo, which is culture-sensitive, and calls that entry's number. When
        /// nothing matches, no call is made.
        /// </summary>
        private void callButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering callButton_Click");
            ContactNumberDetails number = null;
            foreach (ContactNumberDetails n in ContactPhoneList)
            {
                if (Ctrl.Tag.CompareTo(n.tag) == 0)
                {
                    number = n;
                    break;
                }
            }

            if (number != null)
            {
                clickToCallComApi.MakeCall(number.phoneNumber, number.phoneNumberType, number.name);
            }

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting callButton_Click");
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Selection is 1-based, so this returns the first selected item when it is a ContactItem
        /// and null otherwise. The item is read twice, once for the type test and once for the
        /// cast.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.ContactItem getContact(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering getContact");
            if (explorer.Selection[1] is Microsoft.Office.Interop.Outlook.ContactItem)
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat("Exiting getContact: With Contact");
                return (Microsoft.Office.Interop.Outlook.ContactItem)explorer.Selection[1];
            }
            else
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat("Exiting getContact: No Contact");
                return null;
            }
        }

        /// <summary>
        /// Searches the bars by exact, culture-sensitive comparison of Name, and returns the first
        /// match or null.
        /// </summary>
        private CommandBar getContextMenu(CommandBars Bars)
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering getContextMenu");
            foreach (CommandBar Bar in Bars)
            {
                if (Bar.Name.CompareTo("Context Menu") == 0)
                {
                    if (log.IsDebugEnabled)
                        log.DebugFormat("Exiting getContextMenu: With Menu");
                    return Bar;
                }
            }
            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting getContextMenu: No Menu");
            return null;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Hooks OnUpdate when the explorer activates if ExplorerBars is still null, for example
        /// after OnConnection failed to read the bars. Any exception here is ignored.
        /// </summary>
        private void _activeExplorer_ExplorerEvents_Event_Activate()
        {
            try
            {
                if (ExplorerBars == null)
                {
                    ExplorerBars = Explorer.CommandBars;
                }
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Moves the Activate and Close handlers to whichever explorer is now active. When none is
        /// active, Explorer becomes null and both handlers are unhooked.
        /// </summary>
        private void _activeExplorer_ExplorerEvents_Event_Close()
        {
            Explorer = outlookApp.ActiveExplorer() as Outlook.ExplorerClass;
        }
        #endregion

        /// <summary>
        /// Returns true when the current folder's path contains the default Outbox path as an
        /// ordinal substring, so subfolders of the Outbox also count: "\\Box\Outbox\Sub" contains
        /// "\\Box\Outbox". Returns false when outlookApp is null or a COMException occurs. Any
        /// other exception reaches CommandBars_OnUpdate, which catches it.
        /// </summary>
        private bool isOutboxFolderSelected()
        {
            if (log.IsDebugEnabled)
                log.DebugFormat("Entering isOutboxFolderSelected");
            bool isFolderSelected = false;
            try
            {
                if ((outlookApp != null) &&
                    (outlookApp.ActiveExplorer().CurrentFolder.FolderPath.Contains(outlookApp.GetNamespace("MAPI").GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderOutbox).FolderPath))
                    )
                {
                    isFolderSelected = true;
                }
            }
            catch (COMException e)
            {
                if (log.IsDebugEnabled)
                    log.DebugFormat("Com Exception:" + e.Message);
            }

            if (log.IsDebugEnabled)
                log.DebugFormat("Exiting isOutboxFolderSelected " + isFolderSelected);
            return isFolderSelected;
        }
    }
}
