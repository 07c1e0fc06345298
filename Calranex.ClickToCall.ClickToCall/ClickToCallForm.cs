/*
 * Runs a hidden tray application that places phone calls through a WebDialer service and keeps a
 * short list of recent calls for redial. Main checks for a running instance, copies browser
 * context-menu and Office presence settings from HKLM into the current user's hive, and shows a
 * splash screen and a first-run guide. It then runs ClickToCallForm, whose constructor wires the
 * IPC command events and opens a local REST endpoint. Every dial request, whether from an IPC
 * command, the REST service, a recent-call menu item or the edit-and-call dialog, ends in
 * ipcCommander_onNewCall, which formats and checks the number, shows a call notifier, calls
 * MakeCall and writes a call record. Settings are read fresh from ClickToCallConfig for each
 * action, and UI work requested from other code paths goes through BeginInvoke. Closing the form
 * only hides it unless systemShutdown has been set by the Exit command or a session-end message.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

using log4net;
using Microsoft.Win32;

using Calranex.ClickToCall.Common.i18n;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.Core.Utilities;
using Calranex.ClickToCall.Common.WebDialer;
using Calranex.ClickToCall.Common.CCMCIP;

using Calranex.ClickToCall.Controls.NotifyWindow;

using System.Windows.Forms;
using Calranex.ClickToCall.ServiceModel;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// Click To Call main form
    /// </summary>
    public class ClickToCallForm : Form
    {
        #region [internal state]
        /// <summary>
        /// Shared device directory. lookupThread resets it and reloads phones each time the tray
        /// menu opens, phoneToggleToolStripMenuItem_Click records the chosen phone in it, and
        /// doClickToDial(string) reads its credential and network flags before dialing.
        /// </summary>
        private QueryDevices devices = QueryDevices.Instance;
        private AboutBox aboutBox = null;
        private bool isSettingScreenRequired = true;
        /// <summary>
        /// Re-entrancy guards for the modal windows. Each Show method sets its flag before opening
        /// its dialog and clears it after ShowDialog returns, so a repeated request while the
        /// dialog is open is ignored or redirected instead of stacking a second dialog.
        /// </summary>
        private bool isShowingSettings = false;
        private bool isShowingAboutBox = false;
        private bool isShowingEditAndCall = false;
        /// <summary>
        /// Set by WM_QUERYENDSESSION in WndProc and by the Exit menu item. FormClickToCall_Closing
        /// lets a close go ahead only when this is true; otherwise it hides the form and the
        /// process keeps running in the tray.
        /// </summary>
        private bool systemShutdown = false;
        private FormWindowState lastWindowState = FormWindowState.Normal;
        /// <summary>
        /// Settings singleton. Handlers call ReadAppSettings at the moment they need data instead
        /// of keeping a copy, so each action sees whatever was last written.
        /// </summary>
        private ClickToCallConfig config = null;
        /// <summary>
        /// Source of commands from other processes. Its events are attached in the constructor, and
        /// the handlers below route UI work through BeginInvoke instead of touching controls
        /// directly.
        /// </summary>
        private IpcCommander ipcCommander = null;
        private ContactHelper contactHelper = null;
        /// <summary>
        /// Recent-call store. ReadRecords loads it in Load, WriteRecord adds one entry after each
        /// attempted call, and its change event repaints the ten Call menu items from its Calls
        /// stack.
        /// </summary>
        private OutboundCalls outboundCalls = null;
        /// <summary>
        /// Popup manager for call notifiers. Both error notifiers call closeLastNotifier before
        /// showing a message box, so the call popup does not stay up beside the error.
        /// </summary>
        private NotifyManager NotifierManager = null;
        /// <summary>
        /// The REST host is opened in the constructor and held here for the life of the form.
        /// serviceEndpoint keeps the /Phone endpoint that was added to it.
        /// </summary>
        private ServiceHost serviceHost = null;
        private ServiceEndpoint serviceEndpoint = null;

        // Use 22222 endpoint for listening to REST requests over TextMessageEncodingBindingElement and HttpTransportBindingElement.

        private NotifyIcon notifyIconTray;
        private ContextMenuStrip contextMenuStripTray;
        private ToolStripMenuItem calranexUnifiedClickToCallPreferencesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem clickToDialToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutCalranexUnifiedClickToCallToolStripMenuItem;
        private Timer timerCheckConfig;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem callWithEditToolStripMenuItem;
        private System.ComponentModel.IContainer components;
        private ToolStripMenuItem call1ToolStripMenuItem;
        private ToolStripMenuItem call2ToolStripMenuItem;
        private ToolStripMenuItem call3ToolStripMenuItem;
        private ToolStripMenuItem call4ToolStripMenuItem;
        private ToolStripMenuItem call5ToolStripMenuItem;
        private ToolStripMenuItem call6ToolStripMenuItem;
        private ToolStripMenuItem call7ToolStripMenuItem;
        private ToolStripMenuItem call8ToolStripMenuItem;
        private ToolStripMenuItem call9ToolStripMenuItem;
        private ToolStripMenuItem call10ToolStripMenuItem;
        private ToolStripSeparator outboundCallstoolStripSeperator1;
        private ToolStripMenuItem selectPhonesToolStripMenuItem;
        private ToolStripMenuItem phone1ToolStripMenuItem;

        #endregion

        #region [logging]
        /// <summary>
        /// One logger per class. Most calls are wrapped in an IsDebugEnabled or IsInfoEnabled test,
        /// so the message string is only built when that level is on.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region [localization]
        /// <summary>
        /// Localized strings come from the ClickToCallForm resource set in this assembly and are
        /// looked up with Locale's current culture. Both fields are static so the static startup
        /// helpers, such as the framework check and the quick-start guide, can use them before any
        /// form exists.
        /// </summary>
        private static Locale i18n = Locale.Instance;
        private static ResourceManager resources = new ResourceManager("Calranex.ClickToCall.ClickToCall.ClickToCallForm", Assembly.GetExecutingAssembly());
        #endregion

        /// <summary>
        /// The WD_ERROR strings and the message fields below start out empty or in English.
        /// UpdateLocale replaces them with localized values when it runs from FormClickToCall_Load;
        /// anything shown before that uses these initial values.
        /// </summary>
        private string WD_ERROR_1 = string.Empty;
        private string WD_ERROR_2 = string.Empty;
        private string WD_ERROR_3 = string.Empty;
        private string WD_ERROR_4 = string.Empty;
        private string WD_ERROR_5 = string.Empty;
        private string WD_ERROR_6 = string.Empty;
        private string WD_ERROR_7 = string.Empty;
        private string WD_ERROR_8 = string.Empty;
        private string WD_ERROR_9 = string.Empty;
        private string stripExePath = string.Empty;
        /// <summary>
        /// Culture name captured when the form is built. The constructor uses it as the language
        /// folder in the help paths, and those paths are computed only once.
        /// </summary>
        private string lang = i18n.CurrentCulture.Name;
        private string MESSAGE_INVALID_DIAL_NO = " cannot be converted to a Valid Dial Number";
        private string emErrorString = "The call failed. \n Please ensure that you are logged into your extension mobility device.";
        private string selectPhoneMessage = "No Phone has been selected for use with Calranex Click-To-Call\n Select a phone to control from the Click-To-Call System Tray Application";
        private string ipcError = "Calranex Click-To-Call cannot detect Calranex IP Communicator.\n Please ensure it is running or select another phone from the Calranex Click To Call System Tray application";
        private string requirementsError = "Calranex Click-To-Call is not fully configured.";
        private string configErrorMessage = "Webdialer is not configured correctly";
        /// <summary>
        /// Static so that Main, running in a second process, can search for the first instance's
        /// window by this text. UpdateLocale later replaces it with the localized title. Load sets
        /// the form caption before that happens, so the caption keeps the initial value that Main
        /// searches for.
        /// </summary>
        private static string CLICKTOCALL_TITLE = "Calranex Click-To-Call";
        private string calranexIpCommunicator = "Calranex IP Communicator";
        /// <summary>
        /// IsProcessOpen matches this as a lowercase substring of running process names to decide
        /// whether the softphone is running.
        /// </summary>
        private string communicator_process = "communicatork9";
        private string hyphen = " - ";
        private string colon_String = ": ";
        private string open_Bracket = " (";
        private string close_Bracket = ")";
        private string noDotNet = "Please install the required Microsoft .Net 3.0 framework.";


        #region Win32 API from user32
        /// <summary>
        /// Thin user32 imports. FindWindow and SendMessage let a second instance reach the first,
        /// SetForegroundWindow raises an open settings dialog, and GetForegroundWindow supplies the
        /// owner for error message boxes. Window handles are passed as int here, so a FindWindow
        /// result of 0 means no window was found.
        /// </summary>
        class Win32
        {
            [DllImport("user32", EntryPoint = "SendMessageA")]
            public static extern int SendMessage(int hwnd, int wMsg, int wParam, int lParam);

            [DllImport("user32.dll", EntryPoint = "FindWindow")]
            public static extern int FindWindow(string lpClassName, string lpWindowName);

            [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
            public static extern bool SetForegroundWindow(int hwnd);

            [DllImport("user32", EntryPoint = "GetForegroundWindow")]
            public static extern IntPtr GetForegroundWindow();
        }
        #endregion

        #region delegates
        /// <summary>
        /// Signatures for the BeginInvoke calls that move notifier, settings and about-box work
        /// onto the form's thread. BeginInvoke queues the call and returns without waiting for it.
        /// </summary>
        private delegate void onAboutBoxDelegate();
        private delegate void onCallNotifierDelegate(IpcCommandInfo commandInfo, ClickToCallDialer dialer);
        private delegate void onErrorNotifierDelegate(string errorString);
        private delegate void onGetProfileNotifierDelegate(IpcCommandInfo commandInfo);
        private delegate void onSettingsDelegate();
        #endregion

        #region constants
        /// <summary>
        /// Sent by Windows when the user session is ending; WndProc uses it to let the next close
        /// really close the form.
        /// </summary>
        private const int WM_QUERYENDSESSION = 0x0011;
        private const int WM_USER = 0x0400;
        // Above WM_USER + 3: Mono posts WM_USER + 1 to + 3 to every window itself (mouse enter and
        // its own internal messages), which would open the settings here.
        private const int WM_USER_CLICKTOCALL = WM_USER + 0x100;
        /// <summary>
        /// Pattern for IpcCommandInfo request times: four-digit year, month and day, a hyphen, then
        /// hours, minutes, seconds and hundredths, 17 characters in all.
        /// </summary>
        private const string FILE_TIMESTAMP_FORMAT = "yyyyMMdd-HHmmssff";
        #endregion

        /// <summary>
        /// The most recent PreferencesForm created by ShowSettings, CheckConfig or
        /// DisplayCIPCNotEnabled. After the user dismisses an error, the error notifiers use it to
        /// return focus to the field in error. DisplayCIPCNotEnabled sets it back to null when the
        /// switch away from the softphone is refused.
        /// </summary>
        private PreferencesForm settingsForm = null;

        /// <summary>
        /// Builds the controls, wires the IPC events and the recent-call change event, opens the
        /// REST host and computes the help paths. No window appears yet, because Load hides the
        /// form and runs the first configuration check. If serviceHost.Open throws, construction
        /// fails, and Main's catch around Application.Run logs the exception and returns.
        /// </summary>
        public ClickToCallForm()
        {
            if (log.IsDebugEnabled) log.Debug("About to InitializeComponent()");
            InitializeComponent();
            if (log.IsDebugEnabled) log.Debug("InitializeComponent() - done");

            config = ClickToCallConfig.Instance;

            contactHelper = new ContactHelper();

            // Handlers are attached for seven command events. New calls and profile checks reach
            // WebDialer; the others open forms or write to the log.
            ipcCommander = new IpcCommander();
            ipcCommander.onAddContact += new OnAddContactDelegate(ipcCommander_onAddContact);
            ipcCommander.onAddSpeedDial += new OnAddSpeedDialDelegate(ipcCommander_onAddSpeedDial);
            ipcCommander.onNewCall += new OnNewCallDelegate(ipcCommander_onNewCall);
            ipcCommander.onShowSettings += new OnShowSettingsDelegate(ipcCommander_onShowSettings);
            ipcCommander.onShowAboutBox += new OnShowAboutBoxDelegate(ipcCommander_onShowAboutBox);
            ipcCommander.onLogging += new OnLoggingDelegate(ipcCommander_onLogging);
            ipcCommander.onGetProfile += new OnGetProfile(ipcCommander_getProfile);

            outboundCalls = new OutboundCalls();
            outboundCalls.onOutboundCallsChanged += new OutboundCalls.OnOutboundCallsChanged(outboundCalls_onOutboundCallsChanged);

            // notify manager
            NotifierManager = NotifyManager.Instance;
            if (log.IsDebugEnabled) log.Debug("having a rest");

            serviceHost = new ServiceHost(typeof(ClickToCallRESTService),
                new Uri("http://localhost:22222/REST"));
            // Create a custom binding that has a text message encoding and HTTP transport.

            TextMessageEncodingBindingElement textBindingElement = new TextMessageEncodingBindingElement(MessageVersion.None, System.Text.Encoding.UTF8);
            HttpTransportBindingElement httpBindingElement = new HttpTransportBindingElement();
            // MessageVersion.None with text encoding over plain HTTP sends message bodies without
            // SOAP envelopes or addressing headers, which lets plain HTTP clients call the
            // endpoint.
            System.ServiceModel.Channels.Binding restBinding = new CustomBinding(textBindingElement, httpBindingElement);

            serviceEndpoint = serviceHost.AddServiceEndpoint(typeof(IClickToCallRESTService), restBinding, "/Phone");

            serviceHost.Open();
            // Calls from the REST service arrive as RestMakeCall events. restEvents_MakeCall hands
            // the dial string to doClickToDial(string), so REST calls pass the same credential and
            // network check as that method's other callers.
            RestEventsManager.Instance.RestMakeCall += new EventHandler<RestEventsManager.RestMakeCallEventArgs>(restEvents_MakeCall);

            stripExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            // Help paths have the shape exeDir\help\<culture>\help\cupac2c\<page>; with culture
            // en-US the index is exeDir\help\en-US\help\cupac2c\index.html. They are stored in
            // static fields, so the static accessors return null until a form has been
            // constructed.
            ParentHelpFolder = Path.Combine(stripExePath, HELP_FOLDER);
            LanguageHelpFolder = Path.Combine(ParentHelpFolder, lang);
            SubHelpFolder = Path.Combine(LanguageHelpFolder, HELP_FOLDER);
            userHelpFolder = Path.Combine(SubHelpFolder, CLICK2CALL_HELP_FOLDER);
            userHelpIndex = Path.Combine(userHelpFolder, HELP_INDEX);
            userHelpTroubleshooting = Path.Combine(userHelpFolder, HELP_TROUBLESHOOTING);
            userHelpPreferences = Path.Combine(userHelpFolder, HELP_PREFERENCES);

            if (log.IsDebugEnabled) log.Debug("checking the initial config");
        }

        /// <summary>
        /// Releases the tray icon's image and the tray icon itself before the designer container,
        /// so the icon leaves the notification area when the form is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                notifyIconTray.Icon.Dispose();
                notifyIconTray.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-built layout. The tray icon's context menu holds Preferences, a Call submenu
        /// with Call with Edit plus ten hidden recent-call items all routed to
        /// doClickToDial(object, EventArgs), a Select Phones submenu, Help, About and Exit.
        /// Double-clicking the tray icon runs the Call with Edit handler. The form starts
        /// minimized, off screen at -500,-500 and out of the taskbar, so the tray icon is the only
        /// visible UI. Opening the context menu starts the phone lookup in
        /// contextMenuStripTray_Opening.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClickToCallForm));
            this.notifyIconTray = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStripTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.clickToDialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.callWithEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.outboundCallstoolStripSeperator1 = new System.Windows.Forms.ToolStripSeparator();
            this.call1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call6ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call7ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call8ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call9ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.call10ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.selectPhonesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.phone1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerCheckConfig = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripTray.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIconTray
            // 
            this.notifyIconTray.ContextMenuStrip = this.contextMenuStripTray;
            this.notifyIconTray.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIconTray.Icon")));
            this.notifyIconTray.Visible = true;
            this.notifyIconTray.DoubleClick += new System.EventHandler(this.callWithEditToolStripMenuItem_Click);
            this.notifyIconTray.MouseDown += new System.Windows.Forms.MouseEventHandler(this.notifyIconTray_MouseDown);
            // 
            // contextMenuStripTray
            // 
            this.contextMenuStripTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem,
            this.toolStripMenuItem1,
            this.clickToDialToolStripMenuItem,
            this.toolStripSeparator1,
            this.selectPhonesToolStripMenuItem,
            this.toolStripMenuItem2,
            this.helpToolStripMenuItem,
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStripTray.Name = "contextMenuStripTray";
            this.contextMenuStripTray.Size = new System.Drawing.Size(245, 176);
            this.contextMenuStripTray.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripTray_Opening);
            // 
            // calranexUnifiedClickToCallPreferencesToolStripMenuItem
            // 
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("calranexUnifiedClickToCallPreferencesToolStripMenuItem.Image")));
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem.Name = "calranexUnifiedClickToCallPreferencesToolStripMenuItem";
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem.Text = "Calranex Click-To-Call &Preferences...";
            this.calranexUnifiedClickToCallPreferencesToolStripMenuItem.Click += new System.EventHandler(this.calranexUnifiedClickToCallPreferencesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(241, 6);
            // 
            // clickToDialToolStripMenuItem
            // 
            this.clickToDialToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.callWithEditToolStripMenuItem,
            this.outboundCallstoolStripSeperator1,
            this.call1ToolStripMenuItem,
            this.call2ToolStripMenuItem,
            this.call3ToolStripMenuItem,
            this.call4ToolStripMenuItem,
            this.call5ToolStripMenuItem,
            this.call6ToolStripMenuItem,
            this.call7ToolStripMenuItem,
            this.call8ToolStripMenuItem,
            this.call9ToolStripMenuItem,
            this.call10ToolStripMenuItem});
            this.clickToDialToolStripMenuItem.Name = "clickToDialToolStripMenuItem";
            this.clickToDialToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.clickToDialToolStripMenuItem.Text = "&Call";

            this.callWithEditToolStripMenuItem.Name = "callWithEditToolStripMenuItem";
            this.callWithEditToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.callWithEditToolStripMenuItem.Text = "Call with &Edit";
            this.callWithEditToolStripMenuItem.Click += new System.EventHandler(this.callWithEditToolStripMenuItem_Click);

            this.outboundCallstoolStripSeperator1.Name = "outboundCallstoolStripSeperator1";
            this.outboundCallstoolStripSeperator1.Size = new System.Drawing.Size(149, 6);
            this.outboundCallstoolStripSeperator1.Visible = false;
            // 
            // call1ToolStripMenuItem
            // 
            this.call1ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call1ToolStripMenuItem.Image")));
            this.call1ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call1ToolStripMenuItem.Name = "call1ToolStripMenuItem";
            this.call1ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call1ToolStripMenuItem.Text = "Call 1";
            this.call1ToolStripMenuItem.Visible = false;
            this.call1ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call2ToolStripMenuItem
            // 
            this.call2ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call2ToolStripMenuItem.Image")));
            this.call2ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call2ToolStripMenuItem.Name = "call2ToolStripMenuItem";
            this.call2ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call2ToolStripMenuItem.Text = "Call 2";
            this.call2ToolStripMenuItem.Visible = false;
            this.call2ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call3ToolStripMenuItem
            // 
            this.call3ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call3ToolStripMenuItem.Image")));
            this.call3ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call3ToolStripMenuItem.Name = "call3ToolStripMenuItem";
            this.call3ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call3ToolStripMenuItem.Text = "Call 3";
            this.call3ToolStripMenuItem.Visible = false;
            this.call3ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call4ToolStripMenuItem
            // 
            this.call4ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call4ToolStripMenuItem.Image")));
            this.call4ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call4ToolStripMenuItem.Name = "call4ToolStripMenuItem";
            this.call4ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call4ToolStripMenuItem.Text = "Call 4";
            this.call4ToolStripMenuItem.Visible = false;
            this.call4ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call5ToolStripMenuItem
            // 
            this.call5ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call5ToolStripMenuItem.Image")));
            this.call5ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call5ToolStripMenuItem.Name = "call5ToolStripMenuItem";
            this.call5ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call5ToolStripMenuItem.Text = "Call 5";
            this.call5ToolStripMenuItem.Visible = false;
            this.call5ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call6ToolStripMenuItem
            // 
            this.call6ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call6ToolStripMenuItem.Image")));
            this.call6ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call6ToolStripMenuItem.Name = "call6ToolStripMenuItem";
            this.call6ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call6ToolStripMenuItem.Text = "Call 6";
            this.call6ToolStripMenuItem.Visible = false;
            this.call6ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call7ToolStripMenuItem
            // 
            this.call7ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call7ToolStripMenuItem.Image")));
            this.call7ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call7ToolStripMenuItem.Name = "call7ToolStripMenuItem";
            this.call7ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call7ToolStripMenuItem.Text = "Call 7";
            this.call7ToolStripMenuItem.Visible = false;
            this.call7ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call8ToolStripMenuItem
            // 
            this.call8ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call8ToolStripMenuItem.Image")));
            this.call8ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call8ToolStripMenuItem.Name = "call8ToolStripMenuItem";
            this.call8ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call8ToolStripMenuItem.Text = "Call 8";
            this.call8ToolStripMenuItem.Visible = false;
            this.call8ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call9ToolStripMenuItem
            // 
            this.call9ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call9ToolStripMenuItem.Image")));
            this.call9ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call9ToolStripMenuItem.Name = "call9ToolStripMenuItem";
            this.call9ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call9ToolStripMenuItem.Text = "Call 9";
            this.call9ToolStripMenuItem.Visible = false;
            this.call9ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // call10ToolStripMenuItem
            // 
            this.call10ToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("call10ToolStripMenuItem.Image")));
            this.call10ToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.call10ToolStripMenuItem.Name = "call10ToolStripMenuItem";
            this.call10ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.call10ToolStripMenuItem.Text = "Call 10";
            this.call10ToolStripMenuItem.Visible = false;
            this.call10ToolStripMenuItem.Click += new System.EventHandler(this.doClickToDial);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(241, 6);
            // 
            // selectPhonesToolStripMenuItem
            // 
            this.selectPhonesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.phone1ToolStripMenuItem});
            this.selectPhonesToolStripMenuItem.Name = "selectPhonesToolStripMenuItem";
            this.selectPhonesToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.selectPhonesToolStripMenuItem.Text = "Select Phones";
            // 
            // phone1ToolStripMenuItem
            // 
            this.phone1ToolStripMenuItem.Name = "phone1ToolStripMenuItem";
            this.phone1ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.phone1ToolStripMenuItem.Text = "Phone 1";
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(241, 6);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("helpToolStripMenuItem.Image")));
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.helpToolStripMenuItem.Text = "&Help Topics";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpTopicsToolStripMenuItem_Click);
            // 
            // aboutCalranexUnifiedClickToCallToolStripMenuItem
            // 
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("aboutCalranexUnifiedClickToCallToolStripMenuItem.Image")));
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.ImageTransparentColor = System.Drawing.Color.White;
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.Name = "aboutCalranexUnifiedClickToCallToolStripMenuItem";
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.Text = "&About Calranex Click-To-Call";
            this.aboutCalranexUnifiedClickToCallToolStripMenuItem.Click += new System.EventHandler(this.aboutCalranexUnifiedClickToCallToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(244, 22);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // ClickToCallForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 33);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(-500, -500);
            this.Name = "ClickToCallForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Load += new System.EventHandler(this.FormClickToCall_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClickToCall_Closing);
            this.contextMenuStripTray.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Startup runs in this order: configure logging, check the framework, refuse a second
        /// instance, prepare the registry keys, launch the softphone, show the splash, show the
        /// first-run guide, then start the message loop. STAThread is required because WinForms,
        /// the clipboard and the WebBrowser control used later need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // log4net reads its settings from a file beside the executable named after it plus
            // .config. EscapedCodeBase gives a file URI, so for ClickToCall.exe the path ends in
            // ClickToCall.exe.config.
            log4net.Config.XmlConfigurator.Configure(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase + ".config"));
            if (log.IsDebugEnabled) log.Debug("Click to call starting: entered Main()");

            // May terminate the process outright when the framework check fails, so it runs before
            // anything else is set up.
            CheckIfDotNetInstalled();

            string url = string.Empty;
            // Only the first argument is read. Its presence only suppresses the show-settings
            // message sent to a running instance below.
            if (args.Length > 0) url = args[0];

            if (log.IsDebugEnabled) log.Debug("clicktodial.exe entering running state.");

            if (log.IsDebugEnabled) log.Debug("Get Current processes");
            Process current = Process.GetCurrentProcess();
            if (log.IsDebugEnabled) log.Debug("Find THE local process name");
            string processName = current.ProcessName;

            if (log.IsDebugEnabled) log.Debug("Check for a duplicate process");
            // More than one process with this executable's name means another instance is already
            // running. This process then exits without ever creating a form.
            if (Process.GetProcessesByName(processName).Length > 1)
            {
                // The running instance's window is found by its caption; see CLICKTOCALL_TITLE.
                // With no argument, that instance receives WM_USER_CLICKTOCALL and opens its
                // settings. With an argument, or when no window is found, this process simply
                // exits.
                int iWnd = ClickToCallForm.Win32.FindWindow(null, CLICKTOCALL_TITLE);
                if (iWnd != 0 && url.Length == 0)
                    ClickToCallForm.Win32.SendMessage(iWnd, ClickToCallForm.WM_USER_CLICKTOCALL, 0, 0);
                Application.ExitThread();
            }
            else
            {
                // Registry setup runs only in the first instance and before the form exists. Both
                // helpers log and swallow their own exceptions, so registry failures do not stop
                // startup.
                createIEKeys();
                createPersonaMenuKeys();
                try
                {
                    if (log.IsDebugEnabled) log.Debug("Retrieving communicator process execting location");
                    // The softphone's executable path is read from the value named Communicator
                    // under this HKLM key. A missing key or value throws here; the exception is
                    // logged at debug level and startup continues without launching the softphone.
                    RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Office\Common\Smart Tag\Actions\Calranex.ClickToCall.Addins.PersonName.SmartTagAction");
                    string proc = key.GetValue("Communicator").ToString();

                    Process.Start(proc);
                }
                catch (Exception ex)
                {
                    if (log.IsDebugEnabled) log.Debug("Exception while trying to find THE location of communicator: " + ex.ToString());
                }
                if (log.IsDebugEnabled) log.Debug("Setting application styles and events");
                // Visual styles must be enabled before any control is created, which here means
                // before the splash screen and the form.
                Application.EnableVisualStyles();
                Application.DoEvents();
                //starting splash screen
                if (log.IsDebugEnabled) log.Debug("About to show THE splash screen");
                try
                {
                    // Blocks this thread for about three seconds; an exception only skips the
                    // splash.
                    showSplashScreen();
                }
                catch (Exception e)
                {
                    if (log.IsDebugEnabled) log.Debug("Splash screen Exception: " + e.ToString());
                }
                if (log.IsDebugEnabled) log.Debug("About to show THE quick start guide");
                // Runs only once per user; showQuickStartGuide explains how the done flag is kept.
                showQuickStartGuide();

                if (log.IsDebugEnabled) log.Debug("Starting THE application");
                try
                {
                    // Everything from the form's constructor onward, including opening the REST
                    // host, runs inside this try. Any exception that escapes is logged at debug
                    // level, and Main then returns and the process ends.
                    Application.Run(new ClickToCallForm());
                }
                catch (Exception e)
                {
                    if (log.IsDebugEnabled) log.Debug("Exception starting THE application: " + e.ToString());
                }

                if (log.IsDebugEnabled) log.Debug("clicktocall.exe exiting running state.");
            }
        }

        /// <summary>
        /// Reads InstallSuccess under the .NET 3.0 setup key in HKLM. Only a DWORD value other than
        /// 1 leads to the localized message and an immediate Kill. A missing key or value throws a
        /// null dereference, which the general catch logs as an error, and startup continues. The
        /// key is closed in finally.
        /// </summary>
        private static void CheckIfDotNetInstalled()
        {                        
            bool dotNetInstalled = false;
            bool dotNetEnabled = false;
            string errorString = string.Empty;           
            RegistryKey subKey = null;

            try
            {
                string dotNet3SubKeyPath = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.0\Setup";

                subKey = Registry.LocalMachine.OpenSubKey(dotNet3SubKeyPath);
                if (log.IsInfoEnabled)
                    log.Info("Opening .Net key succeeded ");

                string regKey = "InstallSuccess";

                // The cast requires a DWORD. A missing value comes back as null, so the unboxing
                // throws and control lands in the general catch below.
                int dotNetState = (int)subKey.GetValue(regKey);

                if (log.IsInfoEnabled)
                    log.Info("Retrieving .Net key value succeeded :" + dotNetState + ":");
                if (dotNetState == 1)
                {
                    if (log.IsInfoEnabled)
                        log.Info("Dot Net 3.0 is Installed ");
                    dotNetInstalled = true;
                }
                else
                {
                    if (log.IsInfoEnabled)
                        log.Info("Dot Net 3.0 is NOT Installed ");
                    dotNetInstalled = false;
                }

                if (!dotNetInstalled)
                {
                    if (log.IsInfoEnabled)
                        log.Info("Shutdown starting - dot net not installed");
                    // Kill ends the process at once, so nothing after the message box runs.
                    errorString = resources.GetString(ClickToCallFormResourceKeys.NO_DOT_NET, i18n.CurrentCulture);
                    MessageBox.Show(errorString);
                    Process.GetCurrentProcess().Kill();
                }
               
            }
            catch (IOException ioe)
            {
                if (log.IsInfoEnabled)
                    log.Info("Reading dotNet Installed key - the Registry Key has been marked for deletion." + ioe.Message, ioe);
            }
            catch (UnauthorizedAccessException uae)
            {
                if (log.IsInfoEnabled)
                    log.Info("Reading dotNet Installed key - the user does not have the necessary registry rights." + uae.Message, uae);
            }
            catch (Exception eo)
            {
                if (log.IsErrorEnabled)
                    log.Error("Getting dotNet Installed key failed :" + eo.Message, eo);
            }
            finally
            {
                if (subKey != null)
                {
                    subKey.Close();
                }
            }           
        }
        
        /// <summary>
        /// Copies two browser context-menu entries from HKLM to HKCU. The entry names come from the
        /// Call and EditCall values of the application's local key. For each entry the default text
        /// and Contexts are copied, and Flags as well for the edit-and-call entry. Any exception is
        /// logged and ends the method.
        /// </summary>
        private static void createIEKeys()
        {
            if (log.IsDebugEnabled)
                log.Debug("Enabling THE IE menu, through THE registry keys");
            if (log.IsDebugEnabled)
                log.Debug("Starting to modify THE registry");

            try
            {
                RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Calranex\ClicktoCall\local\");
                if (key != null)
                {
                    string callVal = (string)key.GetValue("Call");
                    string eAndCVal = (string)key.GetValue("EditCall");

                    // Both names must be non-empty; otherwise the method writes nothing.
                    if (callVal != null && callVal != string.Empty && eAndCVal != null && eAndCVal != string.Empty)
                    {
                        // lets see if there are already keys for this in Hkey_local_machine
                        if (log.IsDebugEnabled)
                            log.Debug("Checking local machine keys for IE extension menu");
                        RegistryKey subKeyLM = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\" + callVal);
                        RegistryKey subKeyLM2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\" + eAndCVal);
                        if (subKeyLM != null && subKeyLM2 != null)
                        {
                            // All source values are read before any HKCU key is created, so a
                            // missing or non-DWORD source value throws here and leaves HKCU
                            // untouched.
                            string callText = (string)subKeyLM.GetValue("");
                            int callContext = (int)subKeyLM.GetValue("Contexts");
                            string eAndCtext = (string)subKeyLM2.GetValue("");
                            int eAndCContext = (int)subKeyLM2.GetValue("Contexts");
                            int eAndCFlags = (int)subKeyLM2.GetValue("Flags");


                            // Both branches end with a writable HKCU MenuExt\<name> key.
                            // CreateSubKey opens the subkey when it exists and creates it
                            // otherwise; the else branch first creates MenuExt itself.
                            RegistryKey subKeyHKU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\", true);
                            if (subKeyHKU != null)
                            {
                                if (log.IsDebugEnabled)
                                    log.Debug("Current user 'call' subkey found");
                                subKeyHKU = subKeyHKU.CreateSubKey(callVal);
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                    log.Debug("Current user 'call' subkey not found, creating one");
                                subKeyHKU = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\");
                                subKeyHKU = subKeyHKU.CreateSubKey(callVal);
                            }
                            RegistryKey subKeyHKU2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\", true);
                            if (subKeyHKU2 != null)
                            {
                                if (log.IsDebugEnabled)
                                    log.Debug("Current user 'edit and call' subkey found");
                                subKeyHKU2 = subKeyHKU2.CreateSubKey(eAndCVal);
                            }
                            else
                            {
                                if (log.IsDebugEnabled)
                                    log.Debug("Current user 'edit and call' subkey not found, creating one");
                                subKeyHKU2 = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\MenuExt\");
                                subKeyHKU2 = subKeyHKU2.CreateSubKey(eAndCVal);
                            }

                            // Contexts and Flags are written as DWORDs, the same type they were
                            // read as.
                            if (subKeyHKU != null && subKeyHKU2 != null)
                            {
                                subKeyHKU.SetValue("", callText, RegistryValueKind.String);
                                subKeyHKU.SetValue("Contexts", callContext, RegistryValueKind.DWord);
                                subKeyHKU2.SetValue("", eAndCtext, RegistryValueKind.String);
                                subKeyHKU2.SetValue("Contexts", eAndCContext, RegistryValueKind.DWord);
                                subKeyHKU2.SetValue("Flags", eAndCFlags, RegistryValueKind.DWord);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                    log.Debug("Exception when creating IE keys: " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors Office presence settings from HKLM into HKCU for whichever of Office version
        /// 11.0 or 12.0 is registered, trying 11.0 first. Two key groups are handled,
        /// Common\PersonaMenu and Outlook\IM, each in its own try, so a failure in one still lets
        /// the other run. Values present in HKLM are copied; absent values fall back to the
        /// defaults declared below.
        /// </summary>
        private static void createPersonaMenuKeys()
        {

            if (log.IsDebugEnabled)
                log.Debug("Enabling the persona menu, through the registry keys");

            string keyName1 = @"Software\Microsoft\Office\";
            string keyName2 = "11.0";
            string keyName3 = @"\Common\PersonaMenu";
            string keyName4 = @"\Outlook\IM";

            //Check if Office is installed on the client machine.
            try
            {
                // When neither version key exists, the method returns without writing anything. An
                // exception during this probe is swallowed, and the method continues with
                // whichever version string was set when it was thrown.
                RegistryKey pm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName1 + keyName2);
                if (pm == null)
                {
                    //Try Office 2007.
                    keyName2 = "12.0";
                    pm = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName1 + keyName2);
                    if (pm == null)
                    {
                        if (log.IsDebugEnabled)
                            log.Debug("Office 11.0 or 12.0 could not be found in registry.");
                        return;
                    }
                }
            }
            catch
            { //Eat Exception.
            }

            // Defaults written to HKCU when HKLM has no value of that name.
            int smartTags = 1;
            int enabled = 1;
            int rtcApplication = 3;
            int queryServiceForStatus = 2;
            int enableDynamicPresence = 1;
            int helpdeskEnabled = 1;
            int enablePresence = 2;
            int setOnlineStatusLevel = 2;

            if (log.IsDebugEnabled)
                log.Debug("Starting to modify THE registry");

            try
            {
                // If its not installed, just put the new values in
                RegistryKey pkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName1 + keyName2 + keyName3);
                if (pkey == null)
                {
                    // Creating a key under HKLM needs write access to that hive. Without it
                    // CreateSubKey throws, and the catch logs the error and skips the whole
                    // PersonaMenu group.
                    pkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName1 + keyName2 + keyName3);
                }
                if (pkey != null)
                {
                    // GetValue returns the default only when the value is absent. An existing
                    // value that is not a DWORD makes the int cast throw, and the group is
                    // skipped.
                    smartTags = (int)pkey.GetValue("SmartTags", smartTags);
                    enabled = (int)pkey.GetValue("Enabled", enabled);
                    rtcApplication = (int)pkey.GetValue("RTCApplication", rtcApplication);
                    queryServiceForStatus = (int)pkey.GetValue("QueryServiceForStatus", queryServiceForStatus);
                    enableDynamicPresence = (int)pkey.GetValue("EnableDynamicPresence", enableDynamicPresence);

                    RegistryKey userPersonaMenuKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName1 + keyName2 + keyName3, true);
                    if (userPersonaMenuKey == null)
                    {
                        if (log.IsDebugEnabled)
                            log.Debug(keyName1 + keyName2 + keyName3 + "not found, creating it");
                        userPersonaMenuKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName1 + keyName2 + keyName3);
                    }
                    userPersonaMenuKey.SetValue("SmartTags", smartTags, RegistryValueKind.DWord);
                    userPersonaMenuKey.SetValue("Enabled", enabled, RegistryValueKind.DWord);
                    userPersonaMenuKey.SetValue("RTCApplication", rtcApplication, RegistryValueKind.DWord);
                    userPersonaMenuKey.SetValue("QueryServiceForStatus", queryServiceForStatus, RegistryValueKind.DWord);
                    userPersonaMenuKey.SetValue("EnableDynamicPresence", enableDynamicPresence, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                    log.Debug("Exception when creating persona menu keys (" + keyName1 + keyName2 + keyName3 + "): " + e.Message);
            }

            try
            {
                // If its not installed, just put the new values in
                RegistryKey imkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName1 + keyName2 + keyName4);
                if (imkey == null)
                {
                    imkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(keyName1 + keyName2 + keyName4);
                }
                if (imkey != null)
                {
                    // enabled still holds the value read for PersonaMenu, so it becomes the
                    // default here. For example, with PersonaMenu Enabled set to 0 in HKLM and no
                    // Enabled value under Outlook\IM, HKCU Outlook\IM gets Enabled 0, not 1.
                    enabled = (int)imkey.GetValue("Enabled", enabled);
                    enablePresence = (int)imkey.GetValue("EnablePresence", enablePresence);
                    setOnlineStatusLevel = (int)imkey.GetValue("SetOnlineStatusLevel", setOnlineStatusLevel);

                    RegistryKey userIMKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName1 + keyName2 + keyName4, true);
                    if (userIMKey == null)
                    {
                        if (log.IsDebugEnabled)
                            log.Debug(keyName1 + keyName2 + keyName4 + "not found, creating it");
                        userIMKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(keyName1 + keyName2 + keyName4);
                    }
                    userIMKey.SetValue("Enabled", enabled, RegistryValueKind.DWord);
                    userIMKey.SetValue("EnablePresence", enablePresence, RegistryValueKind.DWord);
                    userIMKey.SetValue("SetOnlineStatusLevel", setOnlineStatusLevel, RegistryValueKind.DWord);
                }
            }
            catch (Exception e)
            {
                if (log.IsDebugEnabled)
                    log.Debug("Exception when creating persona menu keys (" + keyName1 + keyName2 + keyName4 + "): " + e.Message);
            }
        }

        /// <summary>
        /// Opens the using.html page from the localized help folder the first time a user runs the
        /// app. The flag is the DWORD done under HKCU Software\calranex\clicktocall, and the key is
        /// created if absent. The flag is set to 1 after the attempt whether or not the browser
        /// launched, so a failure shows one warning and is not retried.
        /// </summary>
        private static void showQuickStartGuide()
        {
            RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\", true);
            if (key != null)
            {
                key = key.CreateSubKey(@"calranex\clicktocall\");
                // A missing value reads as 0, so a new user sees the guide. The cast expects a
                // DWORD.
                int val = (int)key.GetValue("done", 0);
                if (val == 0)
                {
                    // this is the first time the app has ran so show the quick start user guide
                    string strExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                    string parentHelpFolder = Path.Combine(strExePath, HELP_FOLDER);
                    string languageHelpFolder = Path.Combine(parentHelpFolder, Calranex.ClickToCall.Common.i18n.Locale.Instance.CurrentCulture.Name);
                    string subHelpFolder = Path.Combine(languageHelpFolder, HELP_FOLDER);
                    string click2CallHelpFolder = Path.Combine(subHelpFolder, CLICK2CALL_HELP_FOLDER);
                    string help = Path.Combine(click2CallHelpFolder, HELP_START);
                    try
                    {
                        Version browserVersion;
                        using (System.Windows.Forms.WebBrowser browser = new System.Windows.Forms.WebBrowser())
                            browserVersion = browser.Version;
                        // WebBrowser.Version reports the installed browser engine version. From
                        // major version 6 the page is opened explicitly in IExplore.exe; otherwise
                        // the shell opens it with the program associated with .html.
                        if (browserVersion.Major >= 6)
                        {
                            Process.Start("IExplore.exe", help);
                        }
                        else
                        {
                            //Code below will open file using default handler
                            Process p = new Process();
                            p.StartInfo.RedirectStandardOutput = false;
                            p.StartInfo.FileName = help;
                            p.StartInfo.UseShellExecute = true;
                            p.Start();
                        }
                    }
                    catch (Exception exp)
                    {
                        MessageBox.Show(exp.Message, resources.GetString(PreferencesResourceKeys.TITLE, i18n.CurrentCulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    key.SetValue("done", 1, RegistryValueKind.DWord);
                }
            }
        }

        /// <summary>
        /// Called before the message loop starts, so startup waits the full 3000 ms while the
        /// splash is shown.
        /// </summary>
        private static void showSplashScreen()
        {
            SplashScreen.ShowSplashScreen();
            System.Threading.Thread.Sleep(3000);
            SplashScreen.CloseForm();
        }

        /// <summary>
        /// Intercepts two messages and then passes every message to the base handler, so the
        /// default reply to the session-end query and all other processing are unchanged.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {

            switch (m.Msg)
            {

                case WM_QUERYENDSESSION:
                    systemShutdown = true;
                    break;

                // A second instance sends this message with SendMessage, which waits for this
                // handler to return. ShowSettings shows the dialog modally, so that second process
                // stays blocked until the preferences dialog closes.
                case WM_USER_CLICKTOCALL:
                    ShowSettings();
                    break;

            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Pulls every user-visible string for the tray menu, tooltip, error messages and window
        /// title from the resource set, using Locale's current culture. A few menu items are
        /// assigned twice, and the later assignment is the one that stays.
        /// </summary>
        private void UpdateLocale()
        {
            // if loaded, update any components with i18n content

            notifyIconTray.Text = resources.GetString(ClickToCallFormResourceKeys.TOOLTIP_TRAY, i18n.CurrentCulture);
            calranexUnifiedClickToCallPreferencesToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_PREFERENCES, i18n.CurrentCulture);
            clickToDialToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_CLICK_TO_DIAL, i18n.CurrentCulture);
            helpToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_HELP, i18n.CurrentCulture);
            aboutCalranexUnifiedClickToCallToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_HELP_ABOUT, i18n.CurrentCulture);
            exitToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_EXIT, i18n.CurrentCulture);

            WD_ERROR_1 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_CALL_FAILURE, i18n.CurrentCulture);
            WD_ERROR_2 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_USER_AUTH, i18n.CurrentCulture);
            WD_ERROR_3 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_PROXY_AUTH, i18n.CurrentCulture);
            WD_ERROR_4 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_DIRECTORY, i18n.CurrentCulture);
            WD_ERROR_5 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_DEVICE, i18n.CurrentCulture);
            WD_ERROR_6 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_SERVICE_UNAVAILABLE, i18n.CurrentCulture);
            WD_ERROR_7 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_DESTINATION_UNREACHABLE, i18n.CurrentCulture);
            WD_ERROR_8 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_SERVICE_ERROR, i18n.CurrentCulture);
            WD_ERROR_9 = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_SERVICE_OVERLOAD, i18n.CurrentCulture);
            MESSAGE_INVALID_DIAL_NO = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_MESSAGE_INVALID_DIAL_NO, i18n.CurrentCulture);
            emErrorString = resources.GetString(ClickToCallFormResourceKeys.WD_ERROR_EM_CALL_FAILURE, i18n.CurrentCulture);
            // This lookup passes no culture, so ResourceManager uses the thread's current UI
            // culture rather than Locale's culture.
            selectPhoneMessage = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_MESSAGE_SELECT_PHONE);
            ipcError = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_MESSAGE_IPC_NOT_RUNNING, i18n.CurrentCulture);
            requirementsError = resources.GetString(ClickToCallFormResourceKeys.REQUIREMENTS_ERROR, i18n.CurrentCulture);
            configErrorMessage = resources.GetString(ClickToCallFormResourceKeys.INCORRECT_CONFIG_MESSAGE, i18n.CurrentCulture);

            calranexUnifiedClickToCallPreferencesToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_SYS_TRAY_MENU_PREFERENCES, i18n.CurrentCulture);
            clickToDialToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_CLICK_TO_DIAL, i18n.CurrentCulture);
            callWithEditToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_SYS_TRAY_MENU_CALL_WITH_EDIT, i18n.CurrentCulture);
            helpToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.MENU_HELP, i18n.CurrentCulture);
            aboutCalranexUnifiedClickToCallToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_SYS_TRAY_MENU_ABOUT, i18n.CurrentCulture);
            exitToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_SYS_TRAY_MENU_EXIT, i18n.CurrentCulture);
            // Replacing the static title changes later message box captions and the source field
            // of new IpcCommandInfo objects. It does not change the form caption, which Load set
            // earlier.
            CLICKTOCALL_TITLE = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_TITLE, i18n.CurrentCulture);
            selectPhonesToolStripMenuItem.Text = resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_SYS_TRAY_MENU_SELECT_PHONE, i18n.CurrentCulture);
        }

        #region [EventHandlers]
        #region [Form]
        /// <summary>
        /// Order matters here. The caption is set before UpdateLocale changes CLICKTOCALL_TITLE,
        /// and CheckConfig runs last because it may open the modal preferences dialog while Load is
        /// still running. CheckConfig's result is not used.
        /// </summary>
        private void FormClickToCall_Load(object sender, System.EventArgs e)
        {
            if (log.IsDebugEnabled) log.Debug("Entering FormClickToCall_Load");

            //hide the form; the title stays, so a second start finds this window
            this.Text = CLICKTOCALL_TITLE;
            this.Visible = false;

            // Stays blank until UpdateLocale fills in the localized tooltip a few lines later.
            notifyIconTray.Text = "";

            // Load all thats needed
            outboundCalls.ReadRecords();

            //apply localizations
            UpdateLocale();

            // turn on the timer for checking the admin machine config
            timerCheckConfig.Enabled = true;

            CheckConfig();

            if (log.IsDebugEnabled) log.Debug("Exiting FormClickToCall_Load");
        }

        /// <summary>
        /// Any close request other than a real shutdown becomes a hide, which keeps the process,
        /// the tray icon and the REST host alive.
        /// </summary>
        private void FormClickToCall_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (systemShutdown)
            {
                //Shutdown
                e.Cancel = false;
            }
            else
            {
                //Minimize window
                lastWindowState = WindowState;
                e.Cancel = true;
                this.Hide();
            }
        }
        #endregion [Form]

        /// <summary>
        /// Asks for confirmation; answering No leaves everything running.
        /// </summary>
        private void menuItemExit_Click(object sender, System.EventArgs e)
        {
            if (DialogResult.No == MessageBox.Show(resources.GetString(ClickToCallFormResourceKeys.CLICK_CALL_MESSAGE_EXIT_CONFIRMATION, i18n.CurrentCulture), CLICKTOCALL_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                return;
            }

            notifyIconTray.Visible = false;
            //remove all clicktocall temp files
            ClearTempFiles();

            // systemShutdown must be set before Application.Exit; otherwise the Closing handler
            // would cancel the close and only hide the form.
            systemShutdown = true;
            Application.Exit();
        }

        private void calranexUnifiedClickToCallPreferencesToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowSettings();
        }

        private void aboutCalranexUnifiedClickToCallToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowAboutBox();
        }

        /// <summary>
        /// Makes the clicked phone the one used for calls. It first clears Checked on the top-level
        /// items between the two separators and clears every saved phone's selected flag. It then
        /// copies the clicked phone's description, device name, line, model and extension-mobility
        /// flag into the settings, marks each saved phone with the same device name and line as
        /// selected, and tells QueryDevices. Clearing before marking leaves only the matching
        /// entries selected.
        /// </summary>
        private void phoneToggleToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ClickToCallSettings settings = config.ReadAppSettings();

            //save off off the settiings
            uncheckAllMenuItems();
            uncheckAllUserPhones(settings.usersPhones);

            PhoneStripMenuItem clickedItem = (PhoneStripMenuItem)sender;

            clickedItem.Checked = true;

            settings.phoneDescription = clickedItem.getPhoneInfo().description;
            settings.deviceName = clickedItem.getPhoneInfo().deviceName;
            settings.lineNumber = clickedItem.getPhoneInfo().selectedNumber;
            settings.phoneType = clickedItem.getPhoneInfo().model;
            settings.emDevice = clickedItem.getPhoneInfo().emDevice;

            checkUserSelectedPhone(settings.usersPhones, clickedItem.getPhoneInfo().deviceName, clickedItem.getPhoneInfo().selectedNumber);

            //update the selected phone in the device query
            devices.updateSelectedPhone(clickedItem.getPhoneInfo().deviceName, clickedItem.getPhoneInfo().selectedNumber);

            // Written last, after the in-memory list has been updated, so the stored selected
            // flags match the phone just clicked.
            config.WriteAppSettings(settings);
        }

        /// <summary>
        /// Runs on a worker thread started each time the tray menu opens. It reloads the phone list
        /// from QueryDevices and builds one menu item per phone with the toggle handler attached.
        /// It takes the softphone device and line from the settings, or from QueryDevices' current
        /// selection when either is empty, and hands the rebuild of Select Phones to the UI thread.
        /// When no device and line can be found, the menu is left as it was; any exception is
        /// logged and ignored.
        /// </summary>
        private void lookupThread()
        {
            try
            {
                // reset followed by retrievePhones fetches the list again on every opening instead
                // of reusing what an earlier opening found.
                devices.reset();
                devices.retrievePhones();

                ArrayList phoneMenuItems = new ArrayList();

                // add any devices that need to be added to the menu
                List<PhoneDeviceInfo> userPhones = devices.getPhoneDetailsInfoList();
                for (int i = 0; i < userPhones.Count; i++)
                {
                    phoneMenuItems.Add(new PhoneStripMenuItem(userPhones[i]));
                    //wire up the onclick to toggle the checked state
                    ((PhoneStripMenuItem)phoneMenuItems[i]).Click += new EventHandler(phoneToggleToolStripMenuItem_Click);
                    ((PhoneStripMenuItem)phoneMenuItems[i]).setPhoneInfo(devices.getPhoneDetailsInfoList()[i]);
                }

                ClickToCallSettings settings = config.ReadAppSettings();
                string deviceName = settings.softPhoneDeviceName;
                string lineNumber = settings.softPhoneLineNumber;
                if (deviceName == null || deviceName.Length == 0 ||
                    lineNumber == null || lineNumber.Length == 0)
                {
                    deviceName = devices.getSelectedDeviceName();
                    lineNumber = devices.getSelectedLineNumber();
                    if (deviceName == null || deviceName.Length == 0 ||
                        lineNumber == null || lineNumber.Length == 0)
                    {
                        return;
                    }
                }
                // The menu belongs to the UI thread, so it is rebuilt there.
                this.BeginInvoke(new MethodInvoker(delegate { refreshSelectPhones(phoneMenuItems, deviceName, lineNumber); }));
            }
            catch
            {
                if (log.IsDebugEnabled) log.Debug("Exception while in the lookup thread in ClickToCallForm.cs");
            }
        }

        /// <summary>
        /// Starts a background lookup and, without waiting for it, fills Select Phones from the
        /// saved settings so the submenu has content immediately. When the lookup finishes, its
        /// BeginInvoke rebuilds the same submenu and replaces these items. The ten recent-call
        /// items are enabled when either clicktocall_outlookaddin.dll or clicktocall_smarttag.dll
        /// is in the executable's folder, and disabled when neither is.
        /// </summary>
        private void contextMenuStripTray_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Start the device lookup process.
            System.Threading.Thread lookupThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.lookupThread));
            // A new thread is started on each opening and nothing stops an earlier one, so
            // overlapping lookups each rebuild the submenu in the order they finish.
            lookupThread.Start();

            ClickToCallSettings settings = config.ReadAppSettings();

            CreatePhoneMenuItems(settings);

            string strExePath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string filename = System.IO.Path.Combine(strExePath, "clicktocall_outlookaddin.dll");
            bool file_exist = System.IO.File.Exists(filename);
            if (!file_exist)
            {
                filename = System.IO.Path.Combine(strExePath, "clicktocall_smarttag.dll");
                file_exist = System.IO.File.Exists(filename);
                if (!file_exist)
                {
                    this.call1ToolStripMenuItem.Enabled = false;
                    this.call2ToolStripMenuItem.Enabled = false;
                    this.call3ToolStripMenuItem.Enabled = false;
                    this.call4ToolStripMenuItem.Enabled = false;
                    this.call5ToolStripMenuItem.Enabled = false;
                    this.call6ToolStripMenuItem.Enabled = false;
                    this.call7ToolStripMenuItem.Enabled = false;
                    this.call8ToolStripMenuItem.Enabled = false;
                    this.call9ToolStripMenuItem.Enabled = false;
                    this.call10ToolStripMenuItem.Enabled = false;
                }
                else
                {
                    this.call1ToolStripMenuItem.Enabled = true;
                    this.call2ToolStripMenuItem.Enabled = true;
                    this.call3ToolStripMenuItem.Enabled = true;
                    this.call4ToolStripMenuItem.Enabled = true;
                    this.call5ToolStripMenuItem.Enabled = true;
                    this.call6ToolStripMenuItem.Enabled = true;
                    this.call7ToolStripMenuItem.Enabled = true;
                    this.call8ToolStripMenuItem.Enabled = true;
                    this.call9ToolStripMenuItem.Enabled = true;
                    this.call10ToolStripMenuItem.Enabled = true;
                }
            }
            else
            {
                this.clickToDialToolStripMenuItem.Enabled = true;
                this.call1ToolStripMenuItem.Enabled = true;
                this.call2ToolStripMenuItem.Enabled = true;
                this.call3ToolStripMenuItem.Enabled = true;
                this.call4ToolStripMenuItem.Enabled = true;
                this.call5ToolStripMenuItem.Enabled = true;
                this.call6ToolStripMenuItem.Enabled = true;
                this.call7ToolStripMenuItem.Enabled = true;
                this.call8ToolStripMenuItem.Enabled = true;
                this.call9ToolStripMenuItem.Enabled = true;
                this.call10ToolStripMenuItem.Enabled = true;
            }
        }

        /// <summary>
        /// Builds one PhoneStripMenuItem for each phone stored in settings and checks the one that
        /// matches settings.deviceName and settings.lineNumber.
        /// </summary>
        private void CreatePhoneMenuItems(ClickToCallSettings settings)
        {

            // refresh the current user phones
            ArrayList readMenuItems = new ArrayList();

            //create new menu items for the phones on file
            ArrayList userphones = settings.usersPhones;

            foreach (PhoneDeviceInfo device in userphones)
            {
                PhoneStripMenuItem menuItem = new PhoneStripMenuItem(device);
                menuItem.setPhoneInfo(device);
                menuItem.Click += new EventHandler(phoneToggleToolStripMenuItem_Click);

                readMenuItems.Add(menuItem);
            }

            refreshSelectPhones(readMenuItems, settings.deviceName, settings.lineNumber);
        }

        private ToolStripMenuItem getCheckedPhoneStripMenuItem()
        {
            int start = contextMenuStripTray.Items.IndexOf(toolStripSeparator1);
            int end = contextMenuStripTray.Items.IndexOf(toolStripMenuItem2);

            for (int i = start + 1; i < end; i++)
            {
                ToolStripMenuItem menuItem = (ToolStripMenuItem)contextMenuStripTray.Items[i];
                if (menuItem.Checked)
                {
                    return menuItem;
                }
            }
            return null;
        }

        private void uncheckAllMenuItems()
        {
            int start = contextMenuStripTray.Items.IndexOf(toolStripSeparator1);
            int end = contextMenuStripTray.Items.IndexOf(toolStripMenuItem2);

            for (int i = start + 1; i < end; i++)
            {
                ToolStripMenuItem menuItem = (ToolStripMenuItem)contextMenuStripTray.Items[i];
                if (menuItem.Checked)
                {
                    menuItem.Checked = false;
                }
            }
        }

        private void uncheckAllUserPhones(ArrayList userphones)
        {
            foreach (PhoneDeviceInfo device in userphones)
            {
                device.selected = false;
            }
        }

        /// <summary>
        /// Both device name and line must match. If several stored entries share them, each one is
        /// marked selected.
        /// </summary>
        private void checkUserSelectedPhone(ArrayList userphones, string deviceName, string selectedNumber)
        {
            foreach (PhoneDeviceInfo device in userphones)
            {
                if (device.deviceName.Equals(deviceName) && device.selectedNumber.Equals(selectedNumber))
                {
                    device.selected = true;
                }

            }
        }

        private void refreshToolTrayMenu(System.Collections.ArrayList PhoneMenuItems, string SelectedDeviceName, string SelectedNumber)
        {
            int start = contextMenuStripTray.Items.IndexOf(toolStripSeparator1);
            int end = contextMenuStripTray.Items.IndexOf(toolStripMenuItem2);

            int startRemove = start + 1;

            for (int i = start + 1; i < end; i++)
            {
                contextMenuStripTray.Items.RemoveAt(startRemove);
            }

            int position = start;

            if (PhoneMenuItems.Count > 0)
            {
                toolStripSeparator1.Visible = true;
            }
            else
            {
                toolStripSeparator1.Visible = false;
            }

            foreach (PhoneStripMenuItem menuItem in PhoneMenuItems)
            {
                position = position + 1;
                contextMenuStripTray.Items.Insert(position, menuItem);
                //check if the menu item is the selected phone
                if (SelectedDeviceName.Equals(menuItem.getPhoneInfo().deviceName)
                    && SelectedNumber.Equals(menuItem.getPhoneInfo().selectedNumber))
                {
                    if (PhoneMenuItems.Count == 1)
                    {
                        menuItem.CheckOnClick = false;
                    }
                    else
                    {
                        menuItem.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the Select Phones submenu with the given items, in list order. The item
        /// matching both device name and number is checked, except when it is the only phone: then
        /// CheckOnClick is turned off instead, and the new item shows no check mark.
        /// </summary>
        private void refreshSelectPhones(System.Collections.ArrayList PhoneMenuItems, string SelectedDeviceName, string SelectedNumber)
        {
            selectPhonesToolStripMenuItem.DropDownItems.Clear();
            int position = -1;

            foreach (PhoneStripMenuItem menuItem in PhoneMenuItems)
            {
                position = position + 1;
                selectPhonesToolStripMenuItem.DropDownItems.Insert(position, menuItem);
                //check if the menu item is the selected phone
                if (SelectedDeviceName.Equals(menuItem.getPhoneInfo().deviceName)
                    && SelectedNumber.Equals(menuItem.getPhoneInfo().selectedNumber))
                {
                    if (PhoneMenuItems.Count == 1)
                    {
                        menuItem.CheckOnClick = false;
                    }
                    else
                    {
                        menuItem.Checked = true;
                    }
                }
            }
        }

        private void notifyIconTray_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Bridge from the REST service's event to the dial path. Only the dial string is passed,
        /// so REST calls carry no contact name or number type.
        /// </summary>
        private void restEvents_MakeCall(object sender, RestEventsManager.RestMakeCallEventArgs args)
        {
            doClickToDial(args.DialString);
        }
        #endregion [EventHandlers]


        #region users main actions
        /// <summary>
        /// This method is called for click to call to be invoked from the outside world of Click to Call app. Example : when the CLick to call is invoked from Webdialer phones.
        /// </summary>
        /// <param name="dialString"></param>
        public void doClickToDial(string dialString)
        {
            // Dialing is abandoned silently when QueryDevices has flagged bad credentials or
            // reports no network; the caller gets no error message.
            QueryDevices q = QueryDevices.Instance;
            if (q.BAD_CREDENTIALS || !q.onNetwork())
            {
                return;
            }
            // The form title is used as the command source and the current time as the request
            // time. Contact name and number type are left empty.
            IpcCommandInfo info = new IpcCommandInfo(CLICKTOCALL_TITLE, DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), dialString, string.Empty, string.Empty);
            ipcCommander_onNewCall(info);

            // getInternationalNumberCode sets this flag when a number starts with '+' but no
            // international prefix is configured yet. The settings dialog is then queued so the
            // user can enter one. The flag is a static member of PreferencesForm and is not
            // cleared here.
            if (PreferencesForm.InternationalPlusRequired)
            {
                ipcCommander_onShowSettings(info);
            }
        }
        /// <summary>
        /// This method is called for click to cal to be invoked from the outside world of Click to Call app. Exapmle : When Click to Call is invoked from Outlook add-in or Smart Tag
        /// </summary>
        /// <param name="dialString"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public void doClickToDial(string dialString, string name, string type)
        {
            // Unlike the one-argument overload, this one skips the credential and network check.
            // It keeps the caller's name and number type for the notifier and the call record.
            IpcCommandInfo info = new IpcCommandInfo(CLICKTOCALL_TITLE, DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), dialString, type, name);
            ipcCommander_onNewCall(info);

            if (PreferencesForm.InternationalPlusRequired)
            {
                ipcCommander_onShowSettings(info);
            }
        }
        /// <summary>
        /// This method is for calling getProfile() from the outside world of Click to Call app. This is called from Webdialer and GetProfile() is already invoked earlier.
        /// So this method is required for conformity with the doClickToDial Method.
        /// </summary>
        public void getProfile()
        {
            // Runs the profile check with empty call fields; only the source and the time are
            // filled in.
            IpcCommandInfo info = new IpcCommandInfo(CLICKTOCALL_TITLE, DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), string.Empty, string.Empty, string.Empty);

            ipcCommander_getProfile(info);
        }

        /// <summary>
        /// Redials from a recent-call menu item. The item's Tag holds the record's tag, which
        /// ipcCommander_onNewCall set to the final dial string, and FindCallRecord maps it back to
        /// a record. The number redialed is the record's phoneNumber, the formatted number saved
        /// before any '+' replacement, so international handling runs again. An unknown tag does
        /// nothing.
        /// </summary>
        private void doClickToDial(object sender, EventArgs e)
        {
            ToolStripMenuItem menu = sender as ToolStripMenuItem;
            CallRecord calltorecord = outboundCalls.FindCallRecord(menu.Tag as string);
            if (calltorecord == null)
                return;
            IpcCommandInfo info = new IpcCommandInfo(CLICKTOCALL_TITLE, DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), calltorecord.phoneNumber, calltorecord.phoneType, calltorecord.name);
            ipcCommander_onNewCall(info);

            if (PreferencesForm.InternationalPlusRequired)
            {
                ipcCommander_onShowSettings(info);
            }
        }

        private void clearAllCallsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            outboundCalls.RemoveRecords();
        }

        /// <summary>
        /// Labels a recent-call item from a CallRecord and stores the record's tag for redial. The
        /// text includes the name and number type when they are present, and the counter in
        /// parentheses only when it parses to more than 1. For example, name Reception, type Work,
        /// number 5551234 and counter 3 give Reception - Work: 5551234 (3); the same record with
        /// counter 1 gives Reception - Work: 5551234.
        /// </summary>
        private void UpdateOutboundCallMenu(ToolStripMenuItem item, CallRecord r)
        {
            item.Tag = r.tag;
            // A counter that cannot be parsed is logged and treated as 0, so no count is shown.
            int counter = 0;
            try
            {
                counter = int.Parse(r.counter);
            }
            catch
            {
                if (log.IsErrorEnabled) log.Error("parsing outbound call record fails");
            }

            if (r.name.Length > 0)
            {
                if (r.phoneType.Length > 0)
                {
                    item.Text = counter > 1 ? String.Format("{0} - {1}: {2} ({3})", r.name, r.phoneType, r.phoneNumber, r.counter) : String.Format("{0} - {1}: {2}", r.name, r.phoneType, r.phoneNumber);
                }
                else
                    item.Text = counter > 1 ? String.Format("{0} - {1} ({2})", r.name, r.phoneNumber, r.counter) : String.Format("{0} - {1}", r.name, r.phoneNumber);
            }
            else //there is no contact for the outbound call.
            {
                if (r.phoneType.Length > 0)
                    item.Text = counter > 1 ? String.Format("{0}: {1} ({2})", r.phoneType, r.phoneNumber, r.counter) : String.Format("{0}:{1}", r.phoneType, r.phoneNumber);
                else
                    item.Text = counter > 1 ? String.Format("{0} ({1})", r.phoneNumber, r.counter) : String.Format("{0}", r.phoneNumber);
            }

            item.Visible = true;
        }

        /// <summary>
        /// Repaints the ten recent-call items from the Calls stack. The stack is cloned so that
        /// popping does not disturb the store. Pop order puts the top of the stack in Call 1, the
        /// next record in Call 2, and so on. Records beyond the tenth are popped but match no case
        /// and are not shown, and null entries are skipped without using a slot.
        /// </summary>
        private void outboundCalls_onOutboundCallsChanged()
        {
            Stack temp = outboundCalls.Calls.Clone() as Stack;

            int counter = 0;

            // All items are hidden first, so slots left over from a longer earlier list disappear.
            this.call1ToolStripMenuItem.Visible = false;
            this.call2ToolStripMenuItem.Visible = false;
            this.call3ToolStripMenuItem.Visible = false;
            this.call4ToolStripMenuItem.Visible = false;
            this.call5ToolStripMenuItem.Visible = false;
            this.call6ToolStripMenuItem.Visible = false;
            this.call7ToolStripMenuItem.Visible = false;
            this.call8ToolStripMenuItem.Visible = false;
            this.call9ToolStripMenuItem.Visible = false;
            this.call10ToolStripMenuItem.Visible = false;

            //show outbound call menu when there is any outbound call.
            if (temp.Count > 0)
            {
                outboundCallstoolStripSeperator1.Visible = true;
            }
            else
            {
                outboundCallstoolStripSeperator1.Visible = false;
            }

            while (temp.Count > 0)
            {
                CallRecord r = temp.Pop() as CallRecord;
                if (r == null)
                    continue;

                counter++;
                switch (counter)
                {
                    case 1:
                        this.UpdateOutboundCallMenu(this.call1ToolStripMenuItem, r);
                        break;
                    case 2:
                        this.UpdateOutboundCallMenu(this.call2ToolStripMenuItem, r);
                        break;
                    case 3:
                        this.UpdateOutboundCallMenu(this.call3ToolStripMenuItem, r);
                        break;
                    case 4:
                        this.UpdateOutboundCallMenu(this.call4ToolStripMenuItem, r);
                        break;
                    case 5:
                        this.UpdateOutboundCallMenu(this.call5ToolStripMenuItem, r);
                        break;
                    case 6:
                        this.UpdateOutboundCallMenu(this.call6ToolStripMenuItem, r);
                        break;
                    case 7:
                        this.UpdateOutboundCallMenu(this.call7ToolStripMenuItem, r);
                        break;
                    case 8:
                        this.UpdateOutboundCallMenu(this.call8ToolStripMenuItem, r);
                        break;
                    case 9:
                        this.UpdateOutboundCallMenu(this.call9ToolStripMenuItem, r);
                        break;
                    case 10:
                        this.UpdateOutboundCallMenu(this.call10ToolStripMenuItem, r);
                        break;
                }
            }
        }
        #endregion users actions

        #region IPC commander
        /// <summary>
        /// Opens a new contact form filled in with the command's name, number type and number.
        /// </summary>
        private void ipcCommander_onAddContact(IpcCommandInfo commandInfo)
        {
            if (log.IsInfoEnabled)
                log.Info("action - add contact: " + commandInfo.GetData());
            contactHelper.ShowOutlookContactForm(commandInfo.ContactName, commandInfo.PhoneNumberType, commandInfo.PhoneNumber);
        }

        private void ipcCommander_onAddSpeedDial(IpcCommandInfo commandInfo)
        {
            if (log.IsInfoEnabled)
                log.Info("action - add speed dial: " + commandInfo.GetData());
        }

        /// <summary>
        /// Central dial path for every entry point. It reads the settings, formats the number and
        /// replaces '+' with the configured international access digits. Invalid numbers or an
        /// unusable phone choice are rejected with a queued error message. Otherwise it queues the
        /// call notifier, calls MakeCall on the current thread, maps a failure code to a localized
        /// message and finally stores a call record. When no international prefix is configured,
        /// the method ends before any call is made or record written.
        /// </summary>
        private void ipcCommander_onNewCall(IpcCommandInfo commandInfo)
        {
            bool callWillProceed = true;

            if (log.IsInfoEnabled)
                log.Info("action - new call: " + commandInfo.GetData());

            callWillProceed = true;

            // --- get config for new call
            // get the settings during the call to prevent errors later in the process.
            ClickToCallSettings settings = config.ReadAppSettings();

            // The unformatted number is kept only for the invalid-number message, so the user sees
            // what was entered.
            string dialString = commandInfo.PhoneNumber;
            // The formatted number is written back into commandInfo, so the notifier and the call
            // record show it instead of the raw input. The '+' replacement below changes only
            // dialStr.
            string dialStr = DialNumberFormatter.GetInstance().FormatToValidString(commandInfo.PhoneNumber);
            //format the dial string here
            commandInfo.PhoneNumber = dialStr;
            // check for the '+'
            if (dialStr.StartsWith("+"))
            {
                string interNumber = getInternationalNumberCode();

                if (interNumber == null)
                {
                    // no international number present.
                    return;
                }
                else
                {
                    dialStr = dialStr.Replace("+", interNumber);
                }
            }

            // Created before the checks because the notifier is given the same dialer instance
            // that places the call.
            ClickToCallDialer dialer = new ClickToCallDialer(config.GetWebDialerServerPort());

            onErrorNotifierDelegate edel = new onErrorNotifierDelegate(ShowErrorNotifier);

            // The checks run in order and only the first failing one reports: an invalid number,
            // then a selected softphone whose process is not running, then no phone model and no
            // device selected.
            if (!DialNumberFormatter.GetInstance().IsValidDialString(dialStr))
            {
                this.BeginInvoke(edel, dialString + MESSAGE_INVALID_DIAL_NO);
                callWillProceed = false;
            }
            else if (settings.phoneType.CompareTo(calranexIpCommunicator) == 0 && !IsProcessOpen(communicator_process))
            {
                // May switch the selected phone away from the softphone, in which case the call
                // goes ahead; otherwise the IPC error is queued.
                callWillProceed = DisplayCIPCNotEnabled(edel);
            }
            else if (settings.phoneType.CompareTo("") == 0 && settings.deviceName.CompareTo("") == 0)
            {
                this.BeginInvoke(edel, selectPhoneMessage);
                callWillProceed = false;
            }

            if (callWillProceed)
            {
                if (log.IsDebugEnabled)
                    log.Info("make call through WD - " + dialStr);

                //use passing parameters for thread safe call 
                onCallNotifierDelegate cdel = new onCallNotifierDelegate(ShowCallNotifier);
                // The notifier is queued to the UI thread before MakeCall, so it can appear while
                // the call is being placed.
                this.BeginInvoke(cdel, commandInfo, dialer);


                // MakeCall blocks the thread that invoked this handler. When that is the UI
                // thread, as with a menu item or the edit dialog, the tray UI waits for the
                // WebDialer reply.
                WebDialerResponse wdr = dialer.MakeCall(dialStr);
                if (wdr.code != WDRC_CALL.SUCCESS)
                {
                    if (log.IsErrorEnabled)
                        log.Error("make call failure through WD - " + wdr.code);

                    string errorString = "";

                    switch (wdr.code)
                    {
                        case WDRC_CALL.CALL_FAILURE_ERROR:
                            errorString = WD_ERROR_1;
                            // For an extension-mobility device, a general call failure is reported
                            // with the login hint instead.
                            if (settings.emDevice)
                            {
                                errorString = emErrorString;
                            }
                            break;
                        case WDRC_CALL.AUTH_ERROR:
                            errorString = WD_ERROR_2;
                            break;

                        case WDRC_CALL.NO_AUTH_PROXY_RIGHTS:
                            errorString = WD_ERROR_3;
                            break;

                        case WDRC_CALL.DIRECTORY_ERROR:
                            errorString = WD_ERROR_4;
                            break;

                        case WDRC_CALL.NO_DEVICE_OR_PARAMS_ERROR:
                            errorString = WD_ERROR_5;
                            break;

                        case WDRC_CALL.SERVICE_UNAVAILABLE:
                            errorString = WD_ERROR_6;
                            break;

                        case WDRC_CALL.DESTINATION_NOT_REACHED:
                            errorString = WD_ERROR_7;
                            break;

                        case WDRC_CALL.SERVICE_ERROR:
                            errorString = WD_ERROR_8;
                            break;
                        case WDRC_CALL.SERVICE_OVERLOADED:
                            errorString = WD_ERROR_9;
                            break;

                        // Codes not listed fall back to the service-unavailable text.
                        default:
                            errorString = WD_ERROR_6;
                            break;
                    }
                    this.BeginInvoke(edel, errorString);
                }

                // The record is written whenever the call was attempted, including when WebDialer
                // returned an error, so failed attempts also appear in the redial list. Its tag is
                // the final dial string after '+' replacement.
                CallRecord r = new CallRecord();
                r.name = commandInfo.ContactName;
                r.phoneNumber = commandInfo.PhoneNumber;
                r.phoneType = commandInfo.PhoneNumberType;
                r.lastCallDateTime = commandInfo.RequestTime;
                r.tag = dialStr;

                outboundCalls.WriteRecord(r);

            }
        }
        /// <summary>
        /// Returns outsideLine followed by internationalPrefix when a dialing code is configured;
        /// for example, 9 and 00 give 900. When none is configured but one can be, it sets
        /// PreferencesForm.InternationalPlusRequired and returns null, which makes
        /// ipcCommander_onNewCall abandon the call and lets the caller open settings. When a code
        /// is neither configured nor configurable, it returns "+", so the replacement leaves the
        /// number as it is.
        /// </summary>
        private string getInternationalNumberCode()
        {
            string interNumber = null;

            ClickToCallSettings settings = config.ReadAppSettings();
            if (!settings.isDialingCodeConfigured)
            {
                if (settings.isDialingCodeConfigurable)
                {
                    PreferencesForm.InternationalPlusRequired = true;
                }
                else
                {
                    //Try simple dialling...
                    return "+";
                }
            }
            else
            {
                interNumber = settings.outsideLine + settings.internationalPrefix;
            }
            return interNumber;
        }

        /// <summary>
        /// Called when the softphone is the selected phone but its process is not running.
        /// ChangefromCipcToOtherDefault on a new PreferencesForm decides whether another phone can
        /// be used. True lets the call continue; false queues the IPC error and drops the form
        /// reference.
        /// </summary>
        private bool DisplayCIPCNotEnabled(onErrorNotifierDelegate edel)
        {
            settingsForm = new PreferencesForm();
            if (settingsForm.ChangefromCipcToOtherDefault())
                return true;
            else
            {
                this.BeginInvoke(edel, ipcError);
                settingsForm = null;
                return false;
            }
        }

        /// <summary>
        /// Checks the WebDialer profile with the stored settings and queues one localized error for
        /// any failure code; success produces no message. Codes not listed get the general service
        /// text.
        /// </summary>
        private void ipcCommander_getProfile(IpcCommandInfo commandInfo)
        {
            if (log.IsInfoEnabled)
                log.Info("action - new get|Profile: " + commandInfo.GetData());
            ClickToCallDialer dialer = new ClickToCallDialer(config.GetWebDialerServerPort());


            if (log.IsDebugEnabled)
                log.Info("getProfile call through WD");

            WebDialerProfileResponse wdr = dialer.GetProfile();

            if (wdr.code != WDRC_GETPROFILE.SUCCESS)
            {
                if (log.IsErrorEnabled)
                    log.Error("get Profile through WD - " + wdr.code);

                onErrorNotifierDelegate edel = new onErrorNotifierDelegate(ShowErrorNotifier);
                string errorString = string.Empty;

                switch (wdr.code)
                {
                    case WDRC_GETPROFILE.NO_DEVICE:
                        errorString = WD_ERROR_1;
                        break;

                    case WDRC_GETPROFILE.AUTH_ERROR:
                        errorString = WD_ERROR_2;
                        break;

                    case WDRC_GETPROFILE.NO_AUTH_PROXY_RIGHTS:
                        errorString = WD_ERROR_3;
                        break;

                    case WDRC_GETPROFILE.DIRECTORY_ERROR:
                        errorString = WD_ERROR_4;
                        break;

                    case WDRC_GETPROFILE.SERVICE_UNAVAILABLE:
                        errorString = WD_ERROR_5;
                        break;

                    case WDRC_GETPROFILE.SERVICE_OVERLOADED:
                        errorString = WD_ERROR_9;
                        break;

                    default:
                        errorString = WD_ERROR_6;
                        break;
                }

                this.BeginInvoke(edel, errorString);
            }
        }

        /// <summary>
        /// Tests the given credentials against a WebDialer host that may differ from the stored
        /// one, reusing the port part of the stored server string. Every failure code shows a
        /// message, but only an authentication error or a web service exception returns false; any
        /// other code, even a failure, returns true.
        /// </summary>
        public bool isGetProfileSuccessful(IpcCommandInfo commandInfo, string username, string password, string webdialer)
        {
            bool result = true;
            if (log.IsInfoEnabled)
                log.Info("action - new get|Profile: " + commandInfo.GetData());

            string portSuffix = config.GetWebDialerServerPort();
            // Keeps everything from the first colon on: a stored value of host:8443 with webdialer
            // wd-host gives wd-host:8443. A stored value without a colon makes IndexOf return -1,
            // and Substring then throws.
            portSuffix = portSuffix.Substring(portSuffix.IndexOf(":"));
            ClickToCallDialer dialer = new ClickToCallDialer(webdialer + portSuffix);

            if (log.IsDebugEnabled)
                log.Info("getProfile call through WD");

            WebDialerProfileResponse wdr = dialer.GetProfile(username, password);
            if (wdr.code != WDRC_GETPROFILE.SUCCESS)
            {
                if (log.IsErrorEnabled)
                    log.Error("get Profile through WD - " + wdr.code);

                onErrorNotifierDelegate edel = new onErrorNotifierDelegate(ShowErrorNotifier);

                string errorString = string.Empty;

                switch (wdr.code)
                {
                    case WDRC_GETPROFILE.NO_DEVICE:
                        errorString = WD_ERROR_1;
                        break;

                    case WDRC_GETPROFILE.AUTH_ERROR:
                        errorString = WD_ERROR_2;
                        break;

                    case WDRC_GETPROFILE.NO_AUTH_PROXY_RIGHTS:
                        errorString = WD_ERROR_3;
                        break;

                    case WDRC_GETPROFILE.DIRECTORY_ERROR:
                        errorString = WD_ERROR_4;
                        break;

                    case WDRC_GETPROFILE.SERVICE_UNAVAILABLE:
                        errorString = WD_ERROR_5;
                        break;

                    case WDRC_GETPROFILE.SERVICE_OVERLOADED:
                        errorString = WD_ERROR_9;
                        break;

                    default:
                        errorString = configErrorMessage;
                        break;
                }
                this.BeginInvoke(edel, errorString);
            }

            if (wdr.code == WDRC_GETPROFILE.AUTH_ERROR || wdr.code == WDRC_GETPROFILE.WS_EXCEPTION)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Queued with BeginInvoke, so callers such as the dial methods return before the modal
        /// settings dialog opens.
        /// </summary>
        void ipcCommander_onShowSettings(IpcCommandInfo commandInfo)
        {
            if (log.IsInfoEnabled)
                log.Info("action - show settings: " + commandInfo.GetData());
            onSettingsDelegate sdel = new onSettingsDelegate(ShowSettings);
            this.BeginInvoke(sdel);
        }

        /// <summary>
        /// Queued to the UI thread; ShowAboutBox ignores the request when an about box is already
        /// open.
        /// </summary>
        private void ipcCommander_onShowAboutBox(IpcCommandInfo commandInfo)
        {
            if (log.IsInfoEnabled)
                log.Info("action - show aboutbox: " + commandInfo.GetData());
            onAboutBoxDelegate adel = new onAboutBoxDelegate(ShowAboutBox);
            this.BeginInvoke(adel);
        }

        private void ipcCommander_onLogging(string msg)
        {
            if (log.IsInfoEnabled)
                log.Info("log - " + msg);
        }

        #endregion IPC commander

        #region notifier method

        /// <summary>
        /// Runs on the UI thread through BeginInvoke. The notifier gets the contact and number from
        /// the command and a phone label made of the alias and the model. For example, alias Desk
        /// and model Model1 give Desk - Model1; without a matching alias only the model is shown.
        /// The form is then handed to NotifyManager for display.
        /// </summary>
        private void ShowCallNotifier(IpcCommandInfo commandInfo, ClickToCallDialer dialer)
        {
            ClickToCallSettings settings = config.ReadAppSettings();

            if (commandInfo == null)
                return;

            CallNotifierForm frm = new CallNotifierForm();

            frm.Set(commandInfo.ContactName, commandInfo.PhoneNumberType, commandInfo.PhoneNumber, getPhoneAlias(settings) + settings.phoneType, dialer);
            NotifierManager.AddNotifier(frm);
        }

        /// <summary>
        /// Returns the alias of the first stored phone that matches the selected device and line,
        /// with " - " appended so it can be used directly as a prefix. Returns an empty string when
        /// no phone matches.
        /// </summary>
        public string getPhoneAlias(ClickToCallSettings settings)
        {
            ArrayList phones = settings.usersPhones;

            foreach (PhoneDeviceInfo phone in phones)
            {
                if (settings.deviceName.Equals(phone.deviceName) && settings.lineNumber.Equals(phone.selectedNumber))
                {
                    return phone.alias + hyphen;
                }
            }
            return "";
        }

        /// <summary>
        /// Same flow as ShowErrorNotifier, except that the message box is owned by this form
        /// instead of the foreground window.
        /// </summary>
        public void ShowThisErrorNotifier(string errorString)
        {
            this.Focus();
            this.BringToFront();
            NotifierManager.closeLastNotifier();
            if (MessageBox.Show(this, errorString, CLICKTOCALL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            if (settingsForm != null)
            {
                settingsForm.focusOnActiveTextField();
            }
        }

        /// <summary>
        /// Takes the foreground window's handle and closes the latest call notifier. It then shows
        /// the warning owned by that foreground window, so the box sits above an open preferences
        /// dialog. After OK, focus returns to the field in error when a preferences form is known.
        /// </summary>
        public void ShowErrorNotifier(string errorString)
        {
            // needs to be more robust because sometimes the form is still behind others
            this.BringToFront();
            this.Focus();
            IntPtr hWnd = ClickToCallForm.Win32.GetForegroundWindow();
            NotifierManager.closeLastNotifier();
            if (MessageBox.Show(new WindowWrapper(hWnd), errorString, CLICKTOCALL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }

            //this set focus on the text box with error instead of giving the focus to the first text box.
            if (settingsForm != null)
            {
                settingsForm.focusOnActiveTextField();
            }
        }
        #endregion notifier method

        #region help methods
        #region [user help]
        private static string LanguageHelpFolder;
        private static string ParentHelpFolder;
        private static string SubHelpFolder;
        private static string userHelpFolder;

        public static string UserHelpFolder
        {
            get { return userHelpFolder; }
        }

        private static string userHelpIndex;
        public static string UserHelpIndex
        {
            get { return userHelpIndex; }
        }

        private static string userHelpTroubleshooting;
        public static string UserHelpTroubleshooting
        {
            get { return userHelpTroubleshooting; }
        }

        private static string userHelpPreferences;
        public static string UserHelpPreferences
        {
            get { return userHelpPreferences; }
        }
        #endregion [user help]
        #region [help files]
        /// <summary>
        /// Folder and page names combined in the constructor and in showQuickStartGuide. The help
        /// folder name appears twice in each path, once at the top and once below the culture
        /// folder.
        /// </summary>
        private const string HELP_FOLDER = "help";
        private const string CLICK2CALL_HELP_FOLDER = "cupac2c";
        private const string HELP_INDEX = "index.html";
        private const string HELP_TROUBLESHOOTING = "troubleShooting.html";
        private const string HELP_PREFERENCES = "preferences.html";
        private const string HELP_START = "using.html";
        #endregion [help files]
        #endregion help methods

        #region model and views (prior to MVC)

        /// <summary>
        /// Opens the preferences dialog modally, or calls BringSettingsToFront instead when one is
        /// already open. Because ShowDialog blocks, the guard is cleared only when the dialog
        /// closes. The new form receives a reference to this form through setClickToCallReference.
        /// </summary>
        private void ShowSettings()
        {
            // prevent spawning multiple dialogs if the tray icon
            // is clicked repeatedly
            if (isShowingSettings)
            {
                BringSettingsToFront();
                return;
            }

            this.BringToFront();
            this.Focus();
            isShowingSettings = true;

            settingsForm = new PreferencesForm();
            settingsForm.setClickToCallReference(this);

            //hide the about box to make room for the window
            CloseAboutBoxDialog();

            this.Focus();

            settingsForm.ShowDialog();
            isShowingSettings = false;
        }

        /// <summary>
        /// Looks up a top-level window by a fixed window-class string and brings it to the
        /// foreground. A handle of 0 means no window was found, and nothing happens.
        /// </summary>
        public static void BringSettingsToFront()
        {
            int iWnd = ClickToCallForm.Win32.FindWindow("WindowsForms10.Window.8.app.0.202c666", null);
            if (iWnd != 0)
                ClickToCallForm.Win32.SetForegroundWindow(iWnd);
        }

        /// <summary>
        /// Opens the help index using the same browser choice as the quick-start guide. Any launch
        /// error becomes a warning box, and the wait cursor is restored when the using block ends.
        /// </summary>
        private void ShowHelp()
        {
            using (new WaitCursor(Cursors.WaitCursor))
            {
                try
                {
                    Version browserVersion;
                    using (System.Windows.Forms.WebBrowser browser = new System.Windows.Forms.WebBrowser())
                        browserVersion = browser.Version;
                    if (browserVersion.Major >= 6)
                    {
                        Process.Start("IExplore.exe", userHelpIndex);
                    }
                    else
                    {   //Code below will open file using default handler
                        Process p = new Process();
                        p.StartInfo.RedirectStandardOutput = false;
                        p.StartInfo.FileName = userHelpIndex;
                        p.StartInfo.UseShellExecute = true;
                        p.Start();
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, CLICKTOCALL_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Closes and disposes the about box only when ShowAboutBox's flag says one is open, then
        /// clears the flag.
        /// </summary>
        private void CloseAboutBoxDialog()
        {
            if (isShowingAboutBox)
            {
                aboutBox.Close();
                aboutBox.Dispose();
                isShowingAboutBox = false;
            }
        }

        /// <summary>
        /// Modal and owned by this form. The flag is cleared when ShowDialog returns, including
        /// after CloseAboutBoxDialog has closed the box.
        /// </summary>
        private void ShowAboutBox()
        {
            // prevent spawning multiple dialogs if the tray icon
            // is clicked repeatedly
            if (isShowingAboutBox)
                return;

            isShowingAboutBox = true;
            aboutBox = new AboutBox();
            aboutBox.ShowDialog(this);
            isShowingAboutBox = false;
        }

        /// <summary>
        /// Keeps only the characters char.IsNumber accepts, which includes numeric characters
        /// beyond 0-9. For example, (555) 010-9999 becomes 5550109999, and text with no digits
        /// becomes an empty string.
        /// </summary>
        private string GetNumbersOnly(string number)
        {
            string dialled = string.Empty;
            for (int i = 0; i < number.Length; i++)
            {
                if (char.IsNumber(number[i]))
                    dialled += number[i];
            }
            return dialled;
        }

        #region configuration
        /// <summary>
        /// True only when the CCMCIP server, the user name and the decoded password are all
        /// non-empty; a null settings object gives false.
        /// </summary>
        private bool IsCCMCIPConfigured(ClickToCallSettings settings)
        {
            if (log.IsDebugEnabled)
                log.Debug("Entering IsCCMCIPConfigured");

            if (settings == null)
                return false;

            if (settings.ccmcipServer == null || settings.ccmcipServer.Length == 0)
                return false;

            if (settings.userName == null || settings.userName.Length == 0)
                return false;

            if (settings.decodedAppPassword == null || settings.decodedAppPassword.Length == 0)
                return false;

            if (log.IsDebugEnabled)
                log.Debug("Exiting IsCCMCIPConfigured");

            return true;
        }

        /// <summary>
        /// Same rule as IsCCMCIPConfigured, but it checks the CCM server field instead.
        /// </summary>
        private bool IsCCMConfigured(ClickToCallSettings settings)
        {
            if (log.IsDebugEnabled)
                log.Debug("Entering IsCCMConfigured");

            if (settings == null)
                return false;

            if (settings.ccmServer == null || settings.ccmServer.Length == 0)
                return false;

            if (settings.userName == null || settings.userName.Length == 0)
                return false;

            if (settings.decodedAppPassword == null || settings.decodedAppPassword.Length == 0)
                return false;


            if (log.IsDebugEnabled)
                log.Debug("Exiting IsCCMConfigured");

            return true;
        }

        /// <summary>
        /// Accepts either kind of server being configured, plus a non-empty device name; the line
        /// number is not checked.
        /// </summary>
        private bool IsPhoneConfigured(ClickToCallSettings settings)
        {
            if (settings == null)
                return false;

            //are all of the settings here?
            if (!IsCCMCIPConfigured(settings) && !IsCCMConfigured(settings))
                return false;

            //is the phone device found and the lineNumber has been set
            if (settings.deviceName == null || settings.deviceName.Length == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure. Both the CCMCIP and the CCM
        /// settings must be complete; then a new PreferencesForm auto-configures and verifies the
        /// servers; then a phone must be configured. Each failure queues an error message and
        /// returns false, and the first two also open settings when isSettingScreenRequired is set.
        /// </summary>
        private bool CheckConfig()
        {
            log.Debug("Entering CheckConfig");
            bool retVal = true;

            ClickToCallSettings settings = config.ReadAppSettings();

            //if the ccm/ccmcip server is not configured show an error then show settings
            if (!IsCCMCIPConfigured(settings) || !IsCCMConfigured(settings))
            {
                onErrorNotifierDelegate del = new onErrorNotifierDelegate(ShowErrorNotifier);
                this.BeginInvoke(del, requirementsError);
                if (isSettingScreenRequired)
                {
                    ShowSettings();
                }
                return false;
            }

            //Configures the server settings and verifies them; if something goes wrong the settings window is displayed.
            settingsForm = new PreferencesForm();
            // Kept in settingsForm, so after the error message the notifier can return focus to
            // this form's active field.
            settingsForm.autoConfigureSettings();
            if (!settingsForm.VerifyConfig())
            {
                onErrorNotifierDelegate del = new onErrorNotifierDelegate(ShowErrorNotifier);
                this.BeginInvoke(del, configErrorMessage);
                if (isSettingScreenRequired)
                {              
                    ShowSettings();
                }
                return false;

            }

            //if a phone is not configured show an error
            settings = config.ReadAppSettings();
            if (!IsPhoneConfigured(settings) && retVal)
            {
                onErrorNotifierDelegate del = new onErrorNotifierDelegate(ShowErrorNotifier);
                this.BeginInvoke(del, ipcError);
                return false;
            }

            if (log.IsDebugEnabled) log.Debug("Exiting CheckConfig");
            return retVal;
        }
        #endregion configuration
        #endregion model and views (prior to MVC)

        /// <summary>
        /// Deletes every file directly inside the user temp folder and then inside the user data
        /// folder; subfolders are left alone. A file that cannot be deleted is logged and skipped,
        /// so one locked file does not stop the rest.
        /// </summary>
        private void ClearTempFiles()
        {
            DirectoryInfo directory = new DirectoryInfo(config.UserTempPath);
            FileInfo[] fileList = directory.GetFiles("*.*");
            foreach (FileInfo file in fileList)
            {
                // Delete all temp files
                try
                {
                    File.Delete(file.FullName);
                }
                catch //when there is an error while deleting file, continue
                {
                    if (log.IsErrorEnabled)
                        log.Error("unable to remove temp file - " + file.FullName);
                }
            }

            directory = new DirectoryInfo(config.UserDataPath);
            fileList = directory.GetFiles("*.*");
            foreach (FileInfo file in fileList)
            {
                // Delete all vCard files
                try
                {
                    File.Delete(file.FullName);
                }
                catch //when there is an error while deleting file, continue
                {
                    if (log.IsErrorEnabled)
                        log.Error("unable to remove vCard file - " + file.FullName);
                }
            }
        }

        /// <summary>
        /// Only the process name is lowercased, so name must be given in lowercase to match. The
        /// test is a substring match: communicatork9 matches a process named Communicatork9 and
        /// also any longer name that contains it.
        /// </summary>
        public bool IsProcessOpen(string name)
        {
            //here we're going to get a list of all running processes on
            //the computer
            foreach (Process clsProcess in Process.GetProcesses())
            {
                //now we're going to see if any of the running processes
                //match the currently running processes. Be sure to not
                //add the .exe to the name you provide, i.e: NOTEPAD,
                //not NOTEPAD.EXE or foo = Process.GetProcessesByName(NOTEPAD.EXE)
                if (clsProcess.ProcessName.ToLower().Contains(name))
                {
                    //if the process is found to be running then we
                    //return a true
                    return true;
                }
            }
            //otherwise we return a false
            return false;
        }

        private void helpTopicsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void callWithEditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (log.IsDebugEnabled)
                log.Debug("Entering callWithEditToolStripMenuItem_Click");

            ShowEditAndCall();

            if (log.IsDebugEnabled)
                log.Debug("Exiting callWithEditToolStripMenuItem_Click");
        }



        /// <summary>
        /// Opens the edit-and-call dialog, seeded with up to 32 characters of clipboard text and
        /// the recent calls, and dials the number the user confirms. The guard flag keeps a second
        /// double-click on the tray icon from opening another dialog while one is showing.
        /// </summary>
        private void ShowEditAndCall()
        {
            if (log.IsDebugEnabled)
                log.Debug("Entering ShowEditAndCall");

            if (isShowingEditAndCall)
                return;

            isShowingEditAndCall = true;
            string clipBoardText = string.Empty;
            // Only plain text is taken; when the clipboard holds none, the dialog opens with empty
            // text.
            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                if (log.IsDebugEnabled)
                    log.Debug("Processing clipboard text");
                clipBoardText = Clipboard.GetText(TextDataFormat.Text);
                // Longer clipboard text is cut to its first 32 characters before it reaches the
                // dialog.
                if (clipBoardText.Length > 32)
                {
                    clipBoardText = clipBoardText.Remove(32);
                }
                if (log.IsDebugEnabled)
                    log.Debug("Clipboard contains: " + clipBoardText);
            }

            // The digits-only form is computed only for the debug log; the dialog receives the
            // truncated text itself.
            string clipBoardPhoneNumber = GetNumbersOnly(clipBoardText);
            if (log.IsDebugEnabled)
                log.Debug("Clipboard phoneNumber is:" + clipBoardPhoneNumber);
            List<ContactNumberDetails> callRecords = new List<ContactNumberDetails>();
            // Enumerating the Calls stack yields the most recently pushed record first, so the
            // dialog's list starts with the latest call.
            foreach (CallRecord outboundCall in outboundCalls.Calls)
            {
                ContactNumberDetails cd = new ContactNumberDetails(outboundCall.name, outboundCall.phoneNumber, outboundCall.phoneType);
                callRecords.Add(cd);
            }
            EditNumberForm enfrm = new EditNumberForm(clipBoardText, callRecords);
            // Cancel or an empty number ends the method without dialing.
            if (enfrm.ShowDialog() == DialogResult.OK && enfrm.PhoneNumber != string.Empty)
            {
                IpcCommandInfo info = new IpcCommandInfo(CLICKTOCALL_TITLE, DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), enfrm.PhoneNumber, enfrm.PhoneType, enfrm.ContactName);
                ipcCommander_onNewCall(info);

                if (PreferencesForm.InternationalPlusRequired)
                {
                    ipcCommander_onShowSettings(info);
                }
            }
            // Cleared only after the dialog and any dial attempt have finished, so the guard also
            // covers the time MakeCall takes.
            isShowingEditAndCall = false;
            if (log.IsDebugEnabled)
                log.Debug("Exiting ShowEditAndCall");
        }
    }
}
