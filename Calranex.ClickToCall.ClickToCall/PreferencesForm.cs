/*
 * Settings dialog that edits the login account, the WebDialer and CCMCIP server addresses, the
 * phone to dial from and the international dialing prefixes. On Load, LoadSettings copies stored
 * ClickToCallSettings into the controls and the current* snapshot, UpdateLocale relabels
 * everything from localized resources, and QueryThread is queued on the thread pool. That thread
 * asks the shared QueryDevices instance for phones and uses BeginInvoke to return to
 * uiChangeHandler on the UI thread, which fills the Phones dataset behind the grid. Opening the
 * Phones tab repeats that query with the text box values. Save runs VerifyConfig and the profile
 * check, refreshes QueryDevices, then UpdateSettings writes the controls back through
 * ClickToCallConfig.
 */
using System;
using System.Security.Cryptography;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Resources;
using System.Windows.Forms;
using System.Windows;
using System.Runtime.InteropServices;
using log4net;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.i18n;
using Calranex.ClickToCall.Common.WebDialer;
using Calranex.ClickToCall.Controls.LoadingCircle.LoadingCircle;
using System.Threading;
using System.IO.Compression;
using System.Net;
using Calranex.ClickToCall.Controls.NotifyWindow;
using Calranex.ClickToCall.ClickToCall.Preferences;

namespace Calranex.ClickToCall.ClickToCall
{
    public class PreferencesForm : System.Windows.Forms.Form
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Used by buttonOK_Click to stamp the IpcCommandInfo. HH is the 24-hour clock and ff adds
		/// hundredths of a second, so two saves get different stamps unless they fall within the
		/// same 10 ms.
		/// </summary>
		private const string FILE_TIMESTAMP_FORMAT   = "yyyyMMdd-HHmmssff";
        /// <summary>
        /// Supplies CurrentCulture for every resource lookup and for the right-to-left check in
        /// useRightToLeft.
        /// </summary>
        private Locale i18n = null;

        /// <summary>
        /// Source of all localized strings that UpdateLocale and the handlers read by
        /// PreferencesResourceKeys key. InitializeComponent declares its own local resources
        /// variable, which hides this field there and is used only for the form icon.
        /// </summary>
        private ResourceManager resources = new ResourceManager("Calranex.ClickToCall.ClickToCall.PreferencesForm", Assembly.GetExecutingAssembly());
        /// <summary>
        /// Passed as the first argument of the IpcCommandInfo that buttonOK_Click builds for the
        /// profile check.
        /// </summary>
        private string CLICKTOCALL_TITLE = "Calranex Click-To-Call";

        /// <summary>
        /// Created in LoadSettings from the stored server and port whenever a WebDialer server is
        /// configured.
        /// </summary>
        private ClickToCallDialer dialer = null;
        public delegate void uiChangeDelegate(int count);
        public bool webDialerQueryFailed = false; 
        /// <summary>
        /// The current* fields are the account and server values of the last device query.
        /// QueryThread reads them instead of the text boxes, and tabControl1_SelectedIndexChanged
        /// compares them against the boxes to detect edited login details. LoadSettings must fill
        /// them before either runs.
        /// </summary>
        private string currentUserName;
        private string currentUserPass;
        private string currentWebDialerAddress;
        private string currentCCMCIPAddress;
		
		/// <summary>
		/// Singleton used for both reading (LoadSettings) and writing (UpdateSettings) the stored
		/// settings.
		/// </summary>
		private ClickToCallConfig config;
        /// <summary>
        /// In-memory copy of the stored settings. LoadSettings replaces it with a fresh read, and
        /// the dial rule and Extension Mobility handlers change its flags before it is saved.
        /// </summary>
        private ClickToCallSettings settings;
        /// <summary>
        /// Shared QueryDevices singleton that holds the phone list, the selected phone and the
        /// aliases across the dialog and its worker thread.
        /// </summary>
        private QueryDevices devices;

        /// <summary>
        /// Phone types are matched by exact string equality. Rows of IP_COMMUNICATOR_PHONE_TYPE
        /// count as soft phones in the default-selection rules, and all other types count as desk
        /// phones.
        /// </summary>
        private static string IP_COMMUNICATOR_PHONE_TYPE = "Calranex IP Communicator";
        /// <summary>
        /// Grid rows of this type are greyed out and made read-only by
        /// dataGridViewSoftPhones_RowsAdded.
        /// </summary>
        private static string UPC_COMMUNICATOR_PHONE_TYPE = "Calranex Unified Personal Communicator";
        /// <summary>
        /// A phone of UPC_COMMUNICATOR_PHONE_TYPE whose device name starts with this prefix is
        /// never added to the grid by updateTableRow.
        /// </summary>
        private static string UPC_START_DEVICE_NAME = "UPC";
        private string SEARCHING = string.Empty;
        private string NO_DEVICE = string.Empty;
        private string HAS_DEVICE = string.Empty;

        // variable used for description and type for the softphone that should be first on softPhone List
        public WebDialerDeviceInfo softPhoneDevice = null;
        /// <summary>
        /// The softPhone* fields come from the stored settings in LoadSettings.
        /// SetPhoneByDefaultRules uses them as the first fallback when the saved phone is not in
        /// the device list.
        /// </summary>
        private string softPhoneDeviceType = null;
        private string softPhoneDeviceName = null;
        private string softPhoneDescription = null;
        private string softPhoneLineNumber = null;
		private bool softPhoneEMDevice = false;
        /// <summary>
        /// Line numbers parsed from the comma-separated settings.softPhoneLines.
        /// SetPhoneByDefaultRules reorders them into settings.lines.
        /// </summary>
        private ArrayList softPhonelines = new ArrayList();
        /// <summary>
        /// Mirrors every row added to Phones.PhoneDevice. updateTableRow matches against it to
        /// avoid duplicates, so it must be cleared whenever the table is cleared. The
        /// default-selection rules read their candidates from it.
        /// </summary>
        List<PhoneList.PhoneDeviceRow> softPhoneList = new List<PhoneList.PhoneDeviceRow>();
		/// <summary>
		/// Tracks whether PhonesTabPage is currently in tabControl1, so HideAdvancedTab and
		/// ShowAdvancedTab never remove or add the page twice.
		/// </summary>
		private bool IsPhonesTabShowing = true;

        // UI Labels and Text
        private string InternationalDialRuleExplain = "The \"+\" sign at the start of International calls will be replaced with ";
		private System.Windows.Forms.GroupBox groupBoxUserInformation;
		private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label labelUserName;
        private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonHelp;
        
	

        private System.Windows.Forms.Label labelCCMAddress;
        private System.Windows.Forms.TextBox textBoxCCMAddress;


        private System.Windows.Forms.GroupBox groupBoxCCM;
        private System.Windows.Forms.ToolTip toolTipPreferences;

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage LoginTabPage;
        //Phone Tab page
        private System.Windows.Forms.TabPage PhonesTabPage;

        private System.Windows.Forms.LinkLabel linkMoreOrLess;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private PhoneList Phones;
        private System.Windows.Forms.DataGridViewTextBoxColumn deviceNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridView dataGridViewSoftPhones;
        private System.Windows.Forms.BindingSource softPhonesBindingSource;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.CheckBox checkBoxUseSame;
        private System.Windows.Forms.TextBox textBoxCCMCIPAddress;
        private System.Windows.Forms.Label labelCCMCIPAddress;
        private LoadingCircle loadingCircle;

        private System.Windows.Forms.Label AccountInfoTip;
        private System.Windows.Forms.Label InternationalRulesLabel;
		private System.Windows.Forms.TabPage DialRulesTabPage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxInternationalPrefix;
        private System.Windows.Forms.TextBox textBoxOutsideLine;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;

        /// <summary>
        /// Owning main form. It stays null until setClickToCallReference is called. While null, the
        /// profile check on Save is skipped and no error notifications are shown.
        /// </summary>
        private ClickToCallForm clickToCallFormReference;
        private System.Windows.Forms.BindingSource phoneDeviceBindingSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ExtensionMobilityUserCheckbox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxSelect;
        private System.Windows.Forms.DataGridViewTextBoxColumn aliasDataGridViewAlias;
        private System.Windows.Forms.DataGridViewButtonColumn EditAlias;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewPhoneType;
        private System.Windows.Forms.DataGridViewTextBoxColumn deviceNameDataGridDeviceName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewPhoneName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewPhoneNumber;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
      
        #region Class Methods

        // Mixed methods
        public static bool InternationalPlusRequired = false;

        /// <summary>
        /// Matches the signature of ClickToCallForm.ShowErrorNotifier, which VerifyConfig wraps in
        /// this delegate.
        /// </summary>
        private delegate void onErrorNotifierDelegate (string errorString);

        /// <summary>
        /// Order matters here. The controls must exist before useRightToLeft touches them. settings
        /// must be created before UpdateLocale reads settings.isDialingCodeConfigured. The stored
        /// values themselves are loaded later, in PreferencesForm_Load.
        /// </summary>
        public PreferencesForm () 
        {
            devices = QueryDevices.Instance;
            i18n = Locale.Instance;
            InitializeComponent();
            useRightToLeft();

            config = ClickToCallConfig.Instance;
        
            settings = new ClickToCallSettings();

            UpdateLocale();
			addListener();
            // Pressing Enter runs the same Save path as clicking buttonOK.
            this.AcceptButton = buttonOK;            
        }

        /// <summary>
        /// Attaches the alias and selection handler in code, outside the designer method. It fires
        /// after stateChangedSoftPhones commits a checkbox edit.
        /// </summary>
        private void addListener()
        {
            dataGridViewSoftPhones.CellValueChanged += new DataGridViewCellEventHandler(cellValueChangedDeskPhones);
        }

        /// <summary>
        /// Disposing components also releases the tooltip and the two binding sources that
        /// InitializeComponent created with that container.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesForm));
            this.textBoxCCMAddress = new System.Windows.Forms.TextBox();
            this.labelCCMAddress = new System.Windows.Forms.Label();
            this.groupBoxUserInformation = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.groupBoxCCM = new System.Windows.Forms.GroupBox();
            this.AccountInfoTip = new System.Windows.Forms.Label();
            this.checkBoxUseSame = new System.Windows.Forms.CheckBox();
            this.textBoxCCMCIPAddress = new System.Windows.Forms.TextBox();
            this.labelCCMCIPAddress = new System.Windows.Forms.Label();
            this.toolTipPreferences = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.LoginTabPage = new System.Windows.Forms.TabPage();
            this.linkMoreOrLess = new System.Windows.Forms.LinkLabel();
            this.PhonesTabPage = new System.Windows.Forms.TabPage();
            this.ExtensionMobilityUserCheckbox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dataGridViewSoftPhones = new System.Windows.Forms.DataGridView();
            this.dataGridViewCheckBoxSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.aliasDataGridViewAlias = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EditAlias = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewPhoneType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.deviceNameDataGridDeviceName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewPhoneName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewPhoneNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.phoneDeviceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.softPhonesBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.Phones = new PhoneList();
            this.DialRulesTabPage = new System.Windows.Forms.TabPage();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.InternationalRulesLabel = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxOutsideLine = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxInternationalPrefix = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.deviceNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.loadingCircle = new Calranex.ClickToCall.Controls.LoadingCircle.LoadingCircle.LoadingCircle();
            this.groupBoxUserInformation.SuspendLayout();
            this.groupBoxCCM.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.LoginTabPage.SuspendLayout();
            this.PhonesTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSoftPhones)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.phoneDeviceBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.softPhonesBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Phones)).BeginInit();
            this.DialRulesTabPage.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxCCMAddress
            // 
            this.textBoxCCMAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCCMAddress.Location = new System.Drawing.Point(176, 18);
            this.textBoxCCMAddress.Name = "textBoxCCMAddress";
            this.textBoxCCMAddress.Size = new System.Drawing.Size(214, 20);
            this.textBoxCCMAddress.TabIndex = 0;
            this.textBoxCCMAddress.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBoxCCMAddress.TextChanged += new System.EventHandler(this.textBoxCCMAddress_TextChanged);
            // 
            // labelCCMAddress
            // 
            this.labelCCMAddress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCCMAddress.Location = new System.Drawing.Point(35, 18);
            this.labelCCMAddress.Name = "labelCCMAddress";
            this.labelCCMAddress.Size = new System.Drawing.Size(125, 16);
            this.labelCCMAddress.TabIndex = 0;
            this.labelCCMAddress.Text = "WebDialer Service:";
            this.labelCCMAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBoxUserInformation
            // 
            this.groupBoxUserInformation.Controls.Add(this.textBoxPassword);
            this.groupBoxUserInformation.Controls.Add(this.labelPassword);
            this.groupBoxUserInformation.Controls.Add(this.textBoxUserName);
            this.groupBoxUserInformation.Controls.Add(this.labelUserName);
            this.groupBoxUserInformation.Controls.Add(this.label2);
            this.groupBoxUserInformation.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxUserInformation.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxUserInformation.Location = new System.Drawing.Point(3, 3);
            this.groupBoxUserInformation.Name = "groupBoxUserInformation";
            this.groupBoxUserInformation.Size = new System.Drawing.Size(418, 102);
            this.groupBoxUserInformation.TabIndex = 0;
            this.groupBoxUserInformation.TabStop = false;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(7, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(405, 40);
            this.label2.TabIndex = 3;
            this.label2.Text = "Enter your Calranex Unified Communications Manager account information";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxPassword.Location = new System.Drawing.Point(176, 71);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(221, 20);
            this.textBoxPassword.TabIndex = 1;
            this.textBoxPassword.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // labelPassword
            // 
            this.labelPassword.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelPassword.Location = new System.Drawing.Point(35, 71);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(125, 16);
            this.labelPassword.TabIndex = 2;
            this.labelPassword.Text = "Password:";
            this.labelPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUserName.Location = new System.Drawing.Point(176, 36);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new System.Drawing.Size(221, 20);
            this.textBoxUserName.TabIndex = 0;
            this.textBoxUserName.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // labelUserName
            // 
            this.labelUserName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelUserName.Location = new System.Drawing.Point(35, 36);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(125, 16);
            this.labelUserName.TabIndex = 0;
            this.labelUserName.Text = "User Name:";
            this.labelUserName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(229, 313);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(82, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Save";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(333, 313);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonHelp.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonHelp.Location = new System.Drawing.Point(20, 313);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 5;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // groupBoxCCM
            // 
            this.groupBoxCCM.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.groupBoxCCM.BackColor = System.Drawing.SystemColors.Control;
            this.groupBoxCCM.Controls.Add(this.AccountInfoTip);
            this.groupBoxCCM.Controls.Add(this.checkBoxUseSame);
            this.groupBoxCCM.Controls.Add(this.textBoxCCMCIPAddress);
            this.groupBoxCCM.Controls.Add(this.labelCCMCIPAddress);
            this.groupBoxCCM.Controls.Add(this.textBoxCCMAddress);
            this.groupBoxCCM.Controls.Add(this.labelCCMAddress);
            this.groupBoxCCM.Location = new System.Drawing.Point(7, 122);
            this.groupBoxCCM.Name = "groupBoxCCM";
            this.groupBoxCCM.Size = new System.Drawing.Size(411, 138);
            this.groupBoxCCM.TabIndex = 1;
            this.groupBoxCCM.TabStop = false;
            this.groupBoxCCM.Visible = false;
            // 
            // AccountInfoTip
            // 
            this.AccountInfoTip.Location = new System.Drawing.Point(9, 103);
            this.AccountInfoTip.Name = "AccountInfoTip";
            this.AccountInfoTip.Size = new System.Drawing.Size(396, 32);
            this.AccountInfoTip.TabIndex = 4;
            this.AccountInfoTip.Text = "Tip: If you do not know your account information please contact your phone administrator.";
            // 
            // checkBoxUseSame
            // 
            this.checkBoxUseSame.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxUseSame.AutoSize = true;
            this.checkBoxUseSame.Location = new System.Drawing.Point(182, 49);
            this.checkBoxUseSame.Name = "checkBoxUseSame";
            this.checkBoxUseSame.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.checkBoxUseSame.Size = new System.Drawing.Size(208, 17);
            this.checkBoxUseSame.TabIndex = 3;
            this.checkBoxUseSame.Text = "CCMCIP Service is on the same server";
            this.checkBoxUseSame.UseVisualStyleBackColor = true;
            this.checkBoxUseSame.CheckedChanged += new System.EventHandler(this.checkBoxUseSame_CheckedChanged);
            // 
            // textBoxCCMCIPAddress
            // 
            this.textBoxCCMCIPAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCCMCIPAddress.Location = new System.Drawing.Point(176, 72);
            this.textBoxCCMCIPAddress.Name = "textBoxCCMCIPAddress";
            this.textBoxCCMCIPAddress.Size = new System.Drawing.Size(214, 20);
            this.textBoxCCMCIPAddress.TabIndex = 2;
            this.textBoxCCMCIPAddress.Leave += new System.EventHandler(this.textBox_Leave);
            // 
            // labelCCMCIPAddress
            // 
            this.labelCCMCIPAddress.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.labelCCMCIPAddress.Location = new System.Drawing.Point(35, 72);
            this.labelCCMCIPAddress.Name = "labelCCMCIPAddress";
            this.labelCCMCIPAddress.Size = new System.Drawing.Size(125, 16);
            this.labelCCMCIPAddress.TabIndex = 1;
            this.labelCCMCIPAddress.Text = "CCMCIP Service:";
            this.labelCCMCIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.LoginTabPage);
            this.tabControl1.Controls.Add(this.PhonesTabPage);
            this.tabControl1.Controls.Add(this.DialRulesTabPage);
            this.tabControl1.Location = new System.Drawing.Point(0, 8);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(432, 300);
            this.tabControl1.TabIndex = 6;
            this.tabControl1.Tag = "";
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // LoginTabPage
            // 
            this.LoginTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.LoginTabPage.Controls.Add(this.linkMoreOrLess);
            this.LoginTabPage.Controls.Add(this.groupBoxUserInformation);
            this.LoginTabPage.Controls.Add(this.groupBoxCCM);
            this.LoginTabPage.Location = new System.Drawing.Point(4, 22);
            this.LoginTabPage.Name = "LoginTabPage";
            this.LoginTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.LoginTabPage.Size = new System.Drawing.Size(424, 274);
            this.LoginTabPage.TabIndex = 0;
            this.LoginTabPage.Text = "Login";
            // 
            // linkMoreOrLess
            // 
            this.linkMoreOrLess.AutoSize = true;
            this.linkMoreOrLess.Location = new System.Drawing.Point(9, 110);
            this.linkMoreOrLess.Name = "linkMoreOrLess";
            this.linkMoreOrLess.Size = new System.Drawing.Size(76, 13);
            this.linkMoreOrLess.TabIndex = 2;
            this.linkMoreOrLess.TabStop = true;
            this.linkMoreOrLess.Text = "more options...";
            this.linkMoreOrLess.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkMoreOrLess_LinkClicked);
            // 
            // PhonesTabPage
            // 
            this.PhonesTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.PhonesTabPage.Controls.Add(this.ExtensionMobilityUserCheckbox);
            this.PhonesTabPage.Controls.Add(this.label1);
            this.PhonesTabPage.Controls.Add(this.dataGridViewSoftPhones);
            this.PhonesTabPage.Location = new System.Drawing.Point(4, 22);
            this.PhonesTabPage.Name = "PhonesTabPage";
            this.PhonesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.PhonesTabPage.Size = new System.Drawing.Size(424, 274);
            this.PhonesTabPage.TabIndex = 1;
            this.PhonesTabPage.Text = "Phones";
            // 
            // ExtensionMobilityUserCheckbox
            // 
            this.ExtensionMobilityUserCheckbox.AutoSize = true;
            this.ExtensionMobilityUserCheckbox.Location = new System.Drawing.Point(11, 251);
            this.ExtensionMobilityUserCheckbox.Name = "ExtensionMobilityUserCheckbox";
            this.ExtensionMobilityUserCheckbox.Size = new System.Drawing.Size(176, 17);
            this.ExtensionMobilityUserCheckbox.TabIndex = 10;
            this.ExtensionMobilityUserCheckbox.Text = "I am an Extension Mobility User.";
            this.ExtensionMobilityUserCheckbox.UseVisualStyleBackColor = true;
            this.ExtensionMobilityUserCheckbox.Visible = false;
            this.ExtensionMobilityUserCheckbox.CheckedChanged += new System.EventHandler(this.ExtensionMobilityUserCheckbox_Changed);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(1, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(294, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Select phones that will appear in the System Tray Application";
            // 
            // dataGridViewSoftPhones
            // 
            this.dataGridViewSoftPhones.AllowUserToAddRows = false;
            this.dataGridViewSoftPhones.AllowUserToDeleteRows = false;
            this.dataGridViewSoftPhones.AllowUserToResizeRows = false;
            this.dataGridViewSoftPhones.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewSoftPhones.AutoGenerateColumns = false;
            this.dataGridViewSoftPhones.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewSoftPhones.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewSoftPhones.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridViewSoftPhones.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewSoftPhones.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewSoftPhones.ColumnHeadersHeight = 29;
            this.dataGridViewSoftPhones.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSoftPhones.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewCheckBoxSelect,
            this.aliasDataGridViewAlias,
            this.EditAlias,
            this.dataGridViewPhoneType,
            this.deviceNameDataGridDeviceName,
            this.dataGridViewPhoneName,
            this.dataGridViewPhoneNumber});
            this.dataGridViewSoftPhones.DataSource = this.phoneDeviceBindingSource;
            this.dataGridViewSoftPhones.GridColor = System.Drawing.Color.White;
            this.dataGridViewSoftPhones.Location = new System.Drawing.Point(0, 21);
            this.dataGridViewSoftPhones.MultiSelect = false;
            this.dataGridViewSoftPhones.Name = "dataGridViewSoftPhones";
            this.dataGridViewSoftPhones.RowHeadersVisible = false;
            this.dataGridViewSoftPhones.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewSoftPhones.Size = new System.Drawing.Size(424, 224);
            this.dataGridViewSoftPhones.TabIndex = 7;
            this.dataGridViewSoftPhones.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridViewSoftPhones_RowsAdded);
            this.dataGridViewSoftPhones.CurrentCellDirtyStateChanged += new System.EventHandler(this.stateChangedSoftPhones);
            this.dataGridViewSoftPhones.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSoftPhones_CellContentClick);
            // 
            // dataGridViewCheckBoxSelect
            // 
            this.dataGridViewCheckBoxSelect.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.dataGridViewCheckBoxSelect.DataPropertyName = "Selected";
            this.dataGridViewCheckBoxSelect.HeaderText = "Select Phone";
            this.dataGridViewCheckBoxSelect.Name = "dataGridViewCheckBoxSelect";
            this.dataGridViewCheckBoxSelect.Width = 69;
            // 
            // aliasDataGridViewAlias
            // 
            this.aliasDataGridViewAlias.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.aliasDataGridViewAlias.DataPropertyName = "Alias";
            dataGridViewCellStyle3.NullValue = "\"\"";
            this.aliasDataGridViewAlias.DefaultCellStyle = dataGridViewCellStyle3;
            this.aliasDataGridViewAlias.HeaderText = "Alias";
            this.aliasDataGridViewAlias.Name = "aliasDataGridViewAlias";
            // 
            // EditAlias
            // 
            this.EditAlias.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.EditAlias.DefaultCellStyle = dataGridViewCellStyle4;
            this.EditAlias.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.EditAlias.HeaderText = "Edit Alias";
            this.EditAlias.Name = "EditAlias";
            this.EditAlias.Text = "Edit...";
            this.EditAlias.UseColumnTextForButtonValue = true;
            this.EditAlias.Width = 51;
            // 
            // dataGridViewPhoneType
            // 
            this.dataGridViewPhoneType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewPhoneType.DataPropertyName = "PhoneType";
            this.dataGridViewPhoneType.HeaderText = "Phone Type";
            this.dataGridViewPhoneType.Name = "dataGridViewPhoneType";
            this.dataGridViewPhoneType.ReadOnly = true;
            // 
            // deviceNameDataGridDeviceName
            // 
            this.deviceNameDataGridDeviceName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.deviceNameDataGridDeviceName.DataPropertyName = "DeviceName";
            this.deviceNameDataGridDeviceName.HeaderText = "Device Name";
            this.deviceNameDataGridDeviceName.Name = "deviceNameDataGridDeviceName";
            this.deviceNameDataGridDeviceName.ReadOnly = true;
            this.deviceNameDataGridDeviceName.Visible = false;
            // 
            // dataGridViewPhoneName
            // 
            this.dataGridViewPhoneName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewPhoneName.DataPropertyName = "PhoneName";
            this.dataGridViewPhoneName.HeaderText = "Phone Name";
            this.dataGridViewPhoneName.Name = "dataGridViewPhoneName";
            this.dataGridViewPhoneName.ReadOnly = true;
            this.dataGridViewPhoneName.Visible = false;
            // 
            // dataGridViewPhoneNumber
            // 
            this.dataGridViewPhoneNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewPhoneNumber.DataPropertyName = "PhoneNumber";
            this.dataGridViewPhoneNumber.HeaderText = "Phone Number";
            this.dataGridViewPhoneNumber.Name = "dataGridViewPhoneNumber";
            this.dataGridViewPhoneNumber.ReadOnly = true;
            // 
            // phoneDeviceBindingSource
            // 
            this.phoneDeviceBindingSource.DataSource = this.softPhonesBindingSource;
            this.phoneDeviceBindingSource.DataMember = "PhoneDevice";
            // 
            // softPhonesBindingSource
            // 
            this.softPhonesBindingSource.DataSource = this.Phones;
            this.softPhonesBindingSource.Position = 0;
            // 
            // Phones
            // 
            this.Phones.DataSetName = "PhoneList";
            this.Phones.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // DialRulesTabPage
            // 
            this.DialRulesTabPage.BackColor = System.Drawing.SystemColors.Control;
            this.DialRulesTabPage.Controls.Add(this.label8);
            this.DialRulesTabPage.Controls.Add(this.label7);
            this.DialRulesTabPage.Controls.Add(this.InternationalRulesLabel);
            this.DialRulesTabPage.Controls.Add(this.label6);
            this.DialRulesTabPage.Controls.Add(this.flowLayoutPanel1);
            this.DialRulesTabPage.Location = new System.Drawing.Point(4, 22);
            this.DialRulesTabPage.Name = "DialRulesTabPage";
            this.DialRulesTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.DialRulesTabPage.Size = new System.Drawing.Size(424, 274);
            this.DialRulesTabPage.TabIndex = 2;
            this.DialRulesTabPage.Text = "Dialing Rules";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(42, 112);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(279, 13);
            this.label8.TabIndex = 7;
            this.label8.Text = "Both numbers must be supplied to make international calls";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 31);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(191, 13);
            this.label7.TabIndex = 6;
            this.label7.Text = "Replace the international \"+\" sign with:";
            // 
            // InternationalRulesLabel
            // 
            this.InternationalRulesLabel.AutoSize = true;
            this.InternationalRulesLabel.BackColor = System.Drawing.SystemColors.Control;
            this.InternationalRulesLabel.Location = new System.Drawing.Point(2, 3);
            this.InternationalRulesLabel.Name = "InternationalRulesLabel";
            this.InternationalRulesLabel.Size = new System.Drawing.Size(364, 13);
            this.InternationalRulesLabel.TabIndex = 0;
            this.InternationalRulesLabel.Text = "When dialing international numbers from this location use the following rules:";
            // 
            // label6
            // 
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(32, 160);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(358, 97);
            this.label6.TabIndex = 5;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.label4);
            this.flowLayoutPanel1.Controls.Add(this.textBoxOutsideLine);
            this.flowLayoutPanel1.Controls.Add(this.label3);
            this.flowLayoutPanel1.Controls.Add(this.label5);
            this.flowLayoutPanel1.Controls.Add(this.textBoxInternationalPrefix);
            this.flowLayoutPanel1.Controls.Add(this.label9);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(29, 57);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(366, 100);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.flowLayoutPanel1.SetFlowBreak(this.label3, true);
            this.label3.Location = new System.Drawing.Point(79, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 8;
            this.label3.Text = "for outside line";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(25, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Dial";
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // textBoxOutsideLine
            // 
            this.textBoxOutsideLine.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.textBoxOutsideLine.Location = new System.Drawing.Point(34, 3);
            this.textBoxOutsideLine.Name = "textBoxOutsideLine";
            this.textBoxOutsideLine.Size = new System.Drawing.Size(39, 20);
            this.textBoxOutsideLine.TabIndex = 3;
            this.textBoxOutsideLine.TextChanged += new System.EventHandler(this.textBoxInternational_TextChanged);
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 32);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(25, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Dial";
            // 
            // textBoxInternationalPrefix
            // 
            this.textBoxInternationalPrefix.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.textBoxInternationalPrefix.Location = new System.Drawing.Point(34, 29);
            this.textBoxInternationalPrefix.Name = "textBoxInternationalPrefix";
            this.textBoxInternationalPrefix.Size = new System.Drawing.Size(39, 20);
            this.textBoxInternationalPrefix.TabIndex = 4;
            this.textBoxInternationalPrefix.TextChanged += new System.EventHandler(this.textBoxInternational_TextChanged);
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(79, 32);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(122, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "for international numbers";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 4;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 88F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(200, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // deviceNameDataGridViewTextBoxColumn
            // 
            this.deviceNameDataGridViewTextBoxColumn.DataPropertyName = "DeviceName";
            this.deviceNameDataGridViewTextBoxColumn.HeaderText = "Device Name";
            this.deviceNameDataGridViewTextBoxColumn.Name = "deviceNameDataGridViewTextBoxColumn";
            // 
            // loadingCircle
            // 
            this.loadingCircle.Active = false;
            this.loadingCircle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.loadingCircle.Color = System.Drawing.Color.DarkGray;
            this.loadingCircle.InnerCircleRadius = 8;
            this.loadingCircle.Location = new System.Drawing.Point(396, 2);
            this.loadingCircle.Name = "loadingCircle";
            this.loadingCircle.NumberSpoke = 10;
            this.loadingCircle.OuterCircleRadius = 10;
            this.loadingCircle.RotationSpeed = 100;
            this.loadingCircle.Size = new System.Drawing.Size(32, 23);
            this.loadingCircle.SpokeThickness = 4;
            this.loadingCircle.TabIndex = 5;
            this.loadingCircle.Visible = false;
            // 
            // PreferencesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(431, 355);
            this.Controls.Add(this.loadingCircle);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PreferencesForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Calranex Click-To-Call Preferences";
            this.Resize += new System.EventHandler(this.PreferencesForm_Resize);
            this.Load += new System.EventHandler(this.PreferencesForm_Load);
            this.groupBoxUserInformation.ResumeLayout(false);
            this.groupBoxUserInformation.PerformLayout();
            this.groupBoxCCM.ResumeLayout(false);
            this.groupBoxCCM.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.LoginTabPage.ResumeLayout(false);
            this.LoginTabPage.PerformLayout();
            this.PhonesTabPage.ResumeLayout(false);
            this.PhonesTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSoftPhones)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.phoneDeviceBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.softPhonesBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Phones)).EndInit();
            this.DialRulesTabPage.ResumeLayout(false);
            this.DialRulesTabPage.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

		#endregion
		#endregion

        /// <summary>
        /// Switches only the six text boxes to right-to-left, and only when the culture name is
        /// exactly ar-SA. Other Arabic culture names and all labels keep the default direction.
        /// </summary>
        private void useRightToLeft()
        {

            if (i18n.CurrentCulture.Name == "ar-SA")
            {
               textBoxPassword.RightToLeft = RightToLeft.Yes;
               textBoxUserName.RightToLeft = RightToLeft.Yes; 
               textBoxCCMAddress.RightToLeft = RightToLeft.Yes; 
               textBoxCCMCIPAddress.RightToLeft = RightToLeft.Yes;                
               textBoxInternationalPrefix.RightToLeft = RightToLeft.Yes;
               textBoxOutsideLine.RightToLeft = RightToLeft.Yes;
            }
        }

        /// <summary>
        /// LoadSettings runs before UpdateLocale because UpdateLocale reads the loaded dial
        /// prefixes and groupBoxCCM.Visible, which LoadSettings may change. The query thread then
        /// uses the current* values that LoadSettings has just set.
        /// </summary>
        private void PreferencesForm_Load(object sender, EventArgs e)
        {
            LoadSettings();
            UpdateLocale();

            // QueueUserWorkItem returns false when the work item cannot be queued. That case is
            // raised as an exception out of Load.
            if(!ThreadPool.QueueUserWorkItem(new WaitCallback(QueryThread)))
                throw new System.Exception("Could not start device query thread");
        }

		#region Window size
		/// <summary>
		/// Removing the page also removes its tab header, and the flag keeps a second call from
		/// doing anything.
		/// </summary>
		private void HideAdvancedTab()
		{
		    if (IsPhonesTabShowing) // Hide Tab
			{
				this.tabControl1.Controls.Remove(PhonesTabPage);
			    IsPhonesTabShowing = false;
			}
		}

		/// <summary>
		/// Controls.Add appends the page, so a page that was hidden comes back as the last tab, not
		/// in its original position.
		/// </summary>
		private void ShowAdvancedTab()
		{
		    if (!IsPhonesTabShowing) // Show Tab
		    {
				this.tabControl1.Controls.Add(PhonesTabPage);
               IsPhonesTabShowing = true;
			}
		}

        private void PreferencesForm_Resize(object sender, EventArgs e)
        {
            
        }

		/// <summary>
		/// Toggles the CCM server group by checking whether the link text contains the localized
		/// "more" string. The text that UpdateLocale sets from PREFERENCES_MORE_OPTIONS_BUTTON must
		/// contain that string, or the first click collapses instead of expanding. LoadSettings
		/// calls this with null arguments.
		/// </summary>
		public void linkMoreOrLess_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string showMoreString = resources.GetString(PreferencesResourceKeys.PREFERENCES_MORE_BUTTON, i18n.CurrentCulture);
		    
            if (linkMoreOrLess.Text.Contains(showMoreString)) // Show more
			{
				linkMoreOrLess.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_LESS_BUTTON, i18n.CurrentCulture);
				groupBoxCCM.Visible = true;
			}
			else // Show less
			{
				linkMoreOrLess.Text = showMoreString;
				groupBoxCCM.Visible = false;
			}
		}

        #endregion



        #region Soft Phone Event Handlers
		/// <summary>
		/// A checkbox cell stays dirty until focus leaves it. Committing here makes
		/// CellValueChanged fire on the click itself, so the single-selection logic reacts at once.
		/// </summary>
		private void stateChangedSoftPhones(object sender, EventArgs e)
		{
			if (dataGridViewSoftPhones.IsCurrentCellDirty)
			{
				// This fires the cell change callback below.
				dataGridViewSoftPhones.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

        /// <summary>
        /// Keeps at most one row checked in column 0. Setting the other rows to false raises the
        /// event again, but a false value skips the loop, so the handler never recurses further.
        /// </summary>
        private void cellValueChangedSoftPhones(object sender, DataGridViewCellEventArgs e)
        {
            
            if (e.RowIndex >= 0 && e.ColumnIndex == 0) // Select column
            {
                // grey out selection for other phones
                if ((bool)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[0].Value) // if this phone has been selected..
                {
                    for (int i = 0; i < dataGridViewSoftPhones.Rows.Count; i++)
                    {
                        if (i != e.RowIndex) dataGridViewSoftPhones.Rows[i].Cells[0].Value = false;
                    }
                }
            }
        }

        /// <summary>
        /// This method fires when a cell changes value in the DeskPhone table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cellValueChangedDeskPhones(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex == aliasDataGridViewAlias.Index) // Alias column
            {
                // Update the alias so that changing tabs will save the alias name changes
                string deviceName = (string)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[deviceNameDataGridDeviceName.Index].Value;
                string lineNumber = (string)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[dataGridViewPhoneNumber.Index].Value;
                string newAliasValue = (string)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[aliasDataGridViewAlias.Index].Value;
                // Alias edits go into QueryDevices at once, so a later grid refresh or Save uses
                // the new alias even before the settings are written.
                PhoneDetails selectedPhone = devices.getMatchingPhoneObject(deviceName, lineNumber);
                if (selectedPhone != null)
                {
                    devices.updatePhoneAlias(deviceName, lineNumber, newAliasValue);
                }               
            }

            if (e.RowIndex >= 0 && e.ColumnIndex == dataGridViewCheckBoxSelect.Index) // Select column
            {
                string deviceName = (string)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[deviceNameDataGridDeviceName.Index].Value;
                string lineNumber = (string)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[dataGridViewPhoneNumber.Index].Value;
                bool isChecked = (bool)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[dataGridViewCheckBoxSelect.Index].Value;
                if (isChecked)
                {
                    PhoneDetails selectedPhone = devices.getMatchingPhoneObject(deviceName, lineNumber);
                    if (selectedPhone != null)
                    {
                        devices.updateSelectedPhone(deviceName, lineNumber);
                    }                  
                }
            }

            // grey out selection for other phones
            if (e.RowIndex >= 0 && e.ColumnIndex == 0) // Select column
            {
                if ((bool)dataGridViewSoftPhones.Rows[e.RowIndex].Cells[0].Value) // if this phone has been selected..
                {
                    for (int i = 0; i < dataGridViewSoftPhones.Rows.Count; i++)
                    {
                        if (i != e.RowIndex)
                        {
                            dataGridViewSoftPhones.Rows[i].Cells[0].Value = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the Phones tab becomes selected. When any account or server field differs
        /// from the last query, the stored device and the Extension Mobility flag are cleared,
        /// because phones from the old account no longer apply. Unchecking the box fires
        /// ExtensionMobilityUserCheckbox_Changed. The current* fields must already be set by
        /// LoadSettings.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {            
		    if (tabControl1.SelectedIndex != PhonesTabPage.TabIndex)
		    {
		        return;
		    }
			bool isUserInfoUnchanged = currentUserName.CompareTo(textBoxUserName.Text) == 0
			    && currentUserPass.CompareTo(textBoxPassword.Text) == 0
			    && currentCCMCIPAddress.CompareTo(textBoxCCMCIPAddress.Text) == 0
			    && currentWebDialerAddress.CompareTo(textBoxCCMAddress.Text) == 0;
	            
			if (!isUserInfoUnchanged)
			{
				settings.deviceName = "";
				ExtensionMobilityUserCheckbox.Checked = false;
				settings.EMUser = false;				
			}
            // The snapshot is taken on the UI thread before queuing, because QueryThread must not
            // read the text boxes itself.
            currentUserName = textBoxUserName.Text;
            currentUserPass = textBoxPassword.Text;
            currentCCMCIPAddress = textBoxCCMCIPAddress.Text;
            currentWebDialerAddress = textBoxCCMAddress.Text;

            // The list and the table are cleared together so that updateTableRow's duplicate check
            // starts from the same empty state as the grid.
            softPhoneList.Clear();
		    Phones.PhoneDevice.Clear();
            
            // The spinner stays on until uiChangeHandler runs on the UI thread after the query.
            loadingCircle.Visible = true;
            loadingCircle.Active = true;
            focusOnActiveTextField();
            if (!ThreadPool.QueueUserWorkItem(new WaitCallback(QueryThread)))
                throw new System.Exception("Could not start device query thread");
        }

        /// <summary>
        /// Rescans every row, not only the new ones. Any row whose type equals
        /// UPC_COMMUNICATOR_PHONE_TYPE is shown in grey and made read-only, so the user cannot
        /// select it or edit its alias.
        /// </summary>
        private void dataGridViewSoftPhones_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = 0; i < dataGridViewSoftPhones.Rows.Count; i++)
                if (UPC_COMMUNICATOR_PHONE_TYPE.CompareTo((string)dataGridViewSoftPhones.Rows[i].Cells[dataGridViewPhoneType.Index].Value) == 0)
                {
                    dataGridViewSoftPhones.Rows[i].DefaultCellStyle.BackColor = this.BackColor;
                    dataGridViewSoftPhones.Rows[i].DefaultCellStyle.ForeColor = System.Drawing.SystemColors.GrayText;
                    dataGridViewSoftPhones.Rows[i].ReadOnly = true;
                }
        }

        #endregion

		#region MoPrefDialog Methods
		/// <summary>
		/// While the same-server box is checked, every edit of the WebDialer address is copied into
		/// the CCMCIP address.
		/// </summary>
		private void textBoxCCMAddress_TextChanged(object sender, EventArgs e)
		{
	        if(checkBoxUseSame.Checked)
            {
                textBoxCCMCIPAddress.Text = textBoxCCMAddress.Text;
            }
		}
        
        /// <summary>
        /// Relabels the form from resources. Some controls are assigned twice, and the later
        /// assignment wins: the window title ends up from PREFERENCES_SCREEN_TITLE, and the user
        /// name, password, Cancel and Help texts from the PREFERENCES_* keys. label6 is rebuilt
        /// only when the dial code is marked configured; otherwise it keeps its text until a prefix
        /// box changes.
        /// </summary>
        private void UpdateLocale()
        {  
            InternationalDialRuleExplain = resources.GetString(PreferencesResourceKeys.PREFERENCES_DIAL_PLAN_TIP, i18n.CurrentCulture);
            if (settings.isDialingCodeConfigured)
            {
                label6.Text = InternationalDialRuleExplain +" " + textBoxOutsideLine.Text.Trim() + textBoxInternationalPrefix.Text.Trim();
            }
            //Locale Change All the labels in the form
            //Form Label Section
            this.Text = resources.GetString(PreferencesResourceKeys.TITLE, i18n.CurrentCulture);
            groupBoxUserInformation.Text = resources.GetString(PreferencesResourceKeys.GROUP_USER_INFO,i18n.CurrentCulture);
            this.labelUserName.Text = resources.GetString(PreferencesResourceKeys.USER_NAME, i18n.CurrentCulture);
            this.labelPassword.Text = resources.GetString(PreferencesResourceKeys.PASSWORD, i18n.CurrentCulture);
            this.buttonCancel.Text = resources.GetString(PreferencesResourceKeys.CANCEL, i18n.CurrentCulture);
            this.buttonHelp.Text = resources.GetString(PreferencesResourceKeys.HELP, i18n.CurrentCulture);

            this.labelCCMAddress.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_WD_SERVICE, i18n.CurrentCulture);
            this.label2.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_CUCM_INPUT_TIP, i18n.CurrentCulture);
            this.labelPassword.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_PASSWORD_INPUT_TIP, i18n.CurrentCulture);
            this.labelUserName.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_USER_NAME_INPUT, i18n.CurrentCulture);
            this.buttonOK.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_SAVE_BUTTON, i18n.CurrentCulture);
            this.buttonCancel.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_CANCEL_BUTTON, i18n.CurrentCulture);
            this.buttonHelp.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_HELP_BUTTON, i18n.CurrentCulture);
            this.Name = resources.GetString(PreferencesResourceKeys.CLICK_CALL_TITLE, i18n.CurrentCulture);
            this.AccountInfoTip.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_ACCOUNT_INFORMATION_TIP, i18n.CurrentCulture);
            this.checkBoxUseSame.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_SERVICE_LOCATION_CKBOX, i18n.CurrentCulture);
            this.checkBoxUseSame.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_SERVICE_LOCATION_CKBOX, i18n.CurrentCulture);
            // The link text follows the current group visibility, so calling UpdateLocale again
            // after LoadSettings has expanded the group shows the "less" text.
            linkMoreOrLess.Text = resources.GetString(groupBoxCCM.Visible ? PreferencesResourceKeys.PREFERENCES_LESS_BUTTON : PreferencesResourceKeys.PREFERENCES_MORE_OPTIONS_BUTTON, i18n.CurrentCulture);


			// Tab Page Labels
            LoginTabPage.Text = resources.GetString(PreferencesResourceKeys.PREFERENCE_LOGIN_LABEL, i18n.CurrentCulture);
			ExtensionMobilityUserCheckbox.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_EM_LABEL, i18n.CurrentCulture);
          
			label1.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_SELECTION_TIP, i18n.CurrentCulture);
			//SoftPhone tokens
			dataGridViewPhoneType.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_TYPE_TABLE_HEADER, i18n.CurrentCulture);
			deviceNameDataGridDeviceName.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_DEVICE_NAME_TABLE_HEADER,i18n.CurrentCulture);
			dataGridViewPhoneName.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_NAME_TABLE_HEADER, i18n.CurrentCulture);
			dataGridViewPhoneNumber.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_NUMBER_TABLE_HEADER, i18n.CurrentCulture);
		    aliasDataGridViewAlias.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_ALIAS_TABLE_HEADER, i18n.CurrentCulture);
			PhonesTabPage.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONES_LABEL, i18n.CurrentCulture);

            // Dial Rules tab
            label9.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_INTERNATIONAL_LABEL, i18n.CurrentCulture);
            label3.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_FOR_OUTSIDE_LINE_LABEL, i18n.CurrentCulture);
            label8.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_INTERNATON_CONFIG_TIP, i18n.CurrentCulture);
            label7.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_REPLACE_INTERNATIONAL_PLUS_LABEL, i18n.CurrentCulture);
            label5.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_DIAL_LABEL, i18n.CurrentCulture);
            label4.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_DIAL_LABEL, i18n.CurrentCulture);
            InternationalRulesLabel.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_INTERNATIONAL_DIAL_RULES, i18n.CurrentCulture);
            DialRulesTabPage.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_DIAL_RULES_TAB_HEADER, i18n.CurrentCulture);
            deviceNameDataGridViewTextBoxColumn.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONE_TABLE_HEADER_LABEL, i18n.CurrentCulture);
           
            this.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_SCREEN_TITLE, i18n.CurrentCulture);
            labelCCMCIPAddress.Text = resources.GetString(PreferencesResourceKeys.PREFERENCE_CCMCIP_SERVICE_LABEL, i18n.CurrentCulture);
            LoginTabPage.Text = resources.GetString(PreferencesResourceKeys.PREFERENCE_LOGIN_LABEL, i18n.CurrentCulture);
            PhonesTabPage.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_PHONES_LABEL, i18n.CurrentCulture);
            dataGridViewCheckBoxSelect.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_TABLE_SELECT_PHONE, i18n.CurrentCulture);
            EditAlias.HeaderText = resources.GetString(PreferencesResourceKeys.PREFERENCES_TABLE_EDIT_ALIAS, i18n.CurrentCulture);
            this.EditAlias.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_TABLE_EDIT_ALIAS_BUTTON, i18n.CurrentCulture);
                        
         }

        /// <summary>
        /// Runs on a thread-pool thread. The query uses the current* snapshot, and BeginInvoke
        /// hands the result to uiChangeHandler on the UI thread. The device count is only taken
        /// when the CCMCIP service is available and is 0 otherwise; uiChangeHandler reads the full
        /// list from devices in either case.
        /// </summary>
        private void QueryThread(Object threadState)
        {
            devices.updateSettings( currentCCMCIPAddress, currentWebDialerAddress, settings.ccmPort, currentUserName, currentUserPass);
            devices.retrievePhones();
            try
            {
                int numPhones = 0;
                if(devices.isCCMCIPServiceAvailable())
                {
                    numPhones = devices.numberOfDevices();
                }
                uiChangeDelegate numUpdate = new uiChangeDelegate(uiChangeHandler);
                this.BeginInvoke(numUpdate, new object[1] { numPhones });
         
            }
            catch (Exception  err)
            {
            }

        }
        /// <summary>
        /// Passes through the Extension Mobility state held by QueryDevices.
        /// </summary>
        private bool IsConfiguredForEMDevice()
        {            
           return devices.isEMUser();
        }

        /// <summary>
        /// Merges each phone into the grid through updateTableRow, then picks the columns to show.
        /// The Extension Mobility checkbox is offered only when CCMCIP is unavailable but the
        /// WebDialer query succeeded.
        /// </summary>
        private void updateTableRows(List<PhoneDetails> phoneList)
        {
            if(log.IsDebugEnabled)
                log.Debug("Entering updateTableRows");
            try
            {
                foreach (PhoneDetails phone in phoneList)
                {
                    if(log.IsDebugEnabled)
                        log.Debug(phone.deviceName);
                    updateTableRow(phone);
                }
            }
            catch (Exception e)
            {
                if(log.IsDebugEnabled)
                    log.Debug(e.Message);
            }
            AddPhoneTableComponents(devices.isCCMCIPServiceAvailable());

            ExtensionMobilityUserCheckbox.Visible = !devices.isCCMCIPServiceAvailable() && devices.hasWebDialerQuerySucceeded();
            if(log.IsDebugEnabled)
                log.Debug("Exiting updateTableRows");
        }

        /// <summary>
        /// Shows exactly one of the two identifying columns: phone type when CCMCIP answered,
        /// device name otherwise.
        /// </summary>
        private void AddPhoneTableComponents(bool isCCMCIPServiceAvailable)
        {
            if (isCCMCIPServiceAvailable)
            {
                this.dataGridViewPhoneType.Visible = true;
                this.deviceNameDataGridDeviceName.Visible = false;

            }
            else
            {
                this.dataGridViewPhoneType.Visible = false;
                this.deviceNameDataGridDeviceName.Visible = true;
            }
        }

        /// <summary>
        /// A phone matches a row when both device name and line number are equal. On a match, type,
        /// number and alias are filled only if they are empty, so an alias typed in the grid
        /// survives a refresh. Selected always follows the phone. A phone that matches nothing
        /// becomes a new row unless it is a UPC_COMMUNICATOR_PHONE_TYPE phone whose name starts
        /// with UPC_START_DEVICE_NAME.
        /// </summary>
        private void updateTableRow(PhoneDetails phone)
        {
            try
            {
                bool update = false;
                foreach (PhoneList.PhoneDeviceRow r in softPhoneList)
                {
                    if (phone.deviceName.Equals(r.DeviceName) && phone.lineNumber.Equals(r.PhoneNumber))
                    {
                        update = true;
                        if (r.IsPhoneTypeNull() || r.PhoneType.Equals(""))
                        {
                            r.PhoneType = phone.phoneType;
                        }

                        if (r.IsPhoneNumberNull() || r.PhoneNumber.Equals(""))
                        {
                            r.PhoneNumber = phone.lineNumber;
                        }

                        if (r.IsSelectedNull() || r.Selected != phone.softPhoneSelection)
                        {
                            r.Selected = phone.softPhoneSelection;
                        }

                        if (r.IsAliasNull() || r.Alias.Equals(""))
                        {
                            r.Alias = phone.phoneAlias;
                        }
                    }
                }

                if (!update && !(phone.phoneType.Equals(UPC_COMMUNICATOR_PHONE_TYPE)
                    && (phone.deviceName.StartsWith(UPC_START_DEVICE_NAME))))
                {
                    PhoneList.PhoneDeviceRow r = Phones.PhoneDevice.AddPhoneDeviceRow(phone.phoneType,
                            phone.lineNumber, phone.phoneDescription, phone.softPhoneSelection, phone.deviceName,
                            phone.phoneAlias, phone.emDevice);
                    // Each new dataset row is also recorded in softPhoneList, which later
                    // refreshes use for matching.
                    softPhoneList.Add(r);
                   
                }
            }
            catch (Exception e)
            {
                if(log.IsDebugEnabled)
                    log.Debug(e.Message);
            }
        }
		/***********************************************
         * Utility for getting a sing line from the wdd
         * result. WDD can return more than one. Just grab
         * and use the first one.
         ***********************************************/
		private static string getFirstLine(WebDialerDeviceInfo device, string line)
		{
            // Split always returns at least one element, so the result is the trimmed text before
            // the first ';' of the first line entry. For example, " 1001;x" gives "1001". An empty
            // first entry gives an empty result and writes no log line.
            string[] parts = device.lines[0].Split(';');
			if (parts.Length > 0)
				line = parts[0].Trim();
			if (line.Length > 0)
                if (log.IsDebugEnabled)
                    log.Debug(device.name + " line is " + line);
			return line;
		}

		/// <summary>
		/// Runs on the UI thread, either through BeginInvoke from the query or directly from
		/// ExtensionMobilityUserCheckbox_Changed. It rebuilds the rows from devices' current list
		/// and then stops the spinner.
		/// </summary>
		public void uiChangeHandler(int count)
		{
			updateTableRows(devices.getPhoneList());
            loadingCircle.Active = false;
            loadingCircle.Visible = false;
		    
		}

        

        #endregion

		/// <summary>
		/// buttonCancel closes the dialog through its DialogResult. Resetting devices keeps the
		/// shared QueryDevices from holding on to phones queried with unsaved login details.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
		    if (InternationalPlusRequired)
		    {
		        InternationalPlusRequired = false;
		    }
		    devices.reset();
		}

        /// <summary>
        /// Focus moves only on the Login and Dial Rules tabs. On the Phones tab focus is left where
        /// it is.
        /// </summary>
        public void focusOnActiveTextField()
        {
            if (tabControl1.SelectedTab.Equals(LoginTabPage))
            {
                this.textBoxUserName.Select();
                this.textBoxUserName.Focus();
            }
            else if (tabControl1.SelectedTab.Equals(DialRulesTabPage))
            {
                this.textBoxOutsideLine.Select();
                this.textBoxOutsideLine.Focus(); 
            }
            else 
            {
                return;
            }
        }

        /// <summary>
        /// buttonOK has DialogResult OK, so the dialog closes after this handler unless
        /// DialogResult is set to None. Each failure path does that to keep the form open.
        /// autoConfigureSettings also calls this handler with null arguments.
        /// </summary>
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            loadingCircle.Visible = true;
            loadingCircle.Active = true;

            if (!VerifyConfig())
            {
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                loadingCircle.Active = false;
                loadingCircle.Visible = false;
                return;
            }
			
			IpcCommandInfo ipcCommandInfo = 
				new IpcCommandInfo (CLICKTOCALL_TITLE, 
				DateTime.Now.ToString(FILE_TIMESTAMP_FORMAT), "", "", "");            

            string tempUserName = textBoxUserName.Text.Trim();
            string tempPassword = textBoxPassword.Text.Trim();
            string tempWebDialerService = textBoxCCMAddress.Text.Trim();
            string tempCCMCIPService = textBoxCCMCIPAddress.Text.Trim();

            // check UserLogin here            
            if (!(clickToCallFormReference == null || clickToCallFormReference.isGetProfileSuccessful(ipcCommandInfo, tempUserName, tempPassword, tempWebDialerService)))
            {
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                loadingCircle.Active = false;
                loadingCircle.Visible = false;
                return;
            }

            // The current phone settings are written, then devices is reset and re-queried with
            // the trimmed values, and the result is written again. retrievePhones runs
            // synchronously here on the UI thread.
            devices.writeFullPhonesSettings();
            devices.reset();
            devices.updateSettings(tempCCMCIPService, tempWebDialerService, settings.ccmPort, tempUserName, tempPassword);
			devices.retrievePhones();
            devices.writeFullPhonesSettings();

            updateInternationalConfigSettings();
		    // The static dial flag is cleared before the settings are copied from the controls and
		    // written to the configuration file.
		    UpdateSettings(ref this.settings, true);
        }

        /// <summary>
        /// Clears the shared InternationalPlusRequired flag after a successful save.
        /// </summary>
        private void updateInternationalConfigSettings()
        {
            if (InternationalPlusRequired)
            {
                InternationalPlusRequired = false;
            }
        }

        /// <summary>
        /// Checking the box locks the CCMCIP field to a copy of the WebDialer address. Unchecking
        /// it re-enables the field but leaves the copied text in place.
        /// </summary>
        private void checkBoxUseSame_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxUseSame.Checked)
            {
                textBoxCCMCIPAddress.Enabled = false;
                textBoxCCMCIPAddress.Text = textBoxCCMAddress.Text;
            }
            else
            {
                textBoxCCMCIPAddress.Enabled = true;
            }
        }
        
        

        /// <summary>
        /// This method is used to get the IP address in a string format like "192.168.1.1" and the output value will be true 
        /// if the Server address is in the range of a valid ipv4
        /// </summary>
        /// <param name="serverAddress"></param>
        /// <returns></returns>
        public bool IsServerAddressValid(string serverAddress)
        {
            string[] ips = serverAddress.Split('.');

            if (ips.Length == 4)
            {
                bool isvalid = true;

                try
                {
                    for (int i = 0; i < 4 && isvalid; i++)
                        isvalid = byte.TryParse(ips[i], System.Globalization.NumberStyles.Integer, null, out byte validByte);
                }
                catch (System.Exception)
                {
                    isvalid = false;
                }

                return isvalid && System.Net.IPAddress.TryParse(serverAddress, out _);
            }

            return true;
        }

        /// <summary>
        /// Loads the stored settings, relabels the form, and runs the Save path without a user
        /// click.
        /// </summary>
        public void autoConfigureSettings()
        {
            LoadSettings();
            UpdateLocale();
            buttonOK_Click(null, null);
        }

        #region settings related
        
        public bool isGroupBoxCCMVisible()
        {
            return groupBoxCCM.Visible;
        }

        /// <summary>
        /// Reloads the stored settings, then looks for exactly one phone in devices' list whose
        /// type is not IP_COMMUNICATOR_PHONE_TYPE. Example: for [soft, desk, soft] the count is 1,
        /// index 1 becomes the selected phone, and the settings are written. With two desk phones,
        /// or none, it returns false and writes nothing.
        /// </summary>
        public bool ChangefromCipcToOtherDefault()
        {
            bool selectABetterPhone = false;

            LoadSettings();

            devices.getPhoneList();
            if (IsSingleDeskPhone(devices.getPhoneList()))
            {
                int first = getFirstDeskPhoneLocation(devices.getPhoneList());
                settings.deviceName = devices.getPhoneList()[first].deviceName;
                settings.lineNumber = devices.getPhoneList()[first].lineNumber;
                settings.phoneType = devices.getPhoneList()[first].phoneType;
                settings.emDevice = devices.getPhoneList()[first].emDevice;

                selectABetterPhone = true;
				UpdateSettings(ref settings, true);
            }
            return selectABetterPhone;
        }

        /// <summary>
        /// Returns the index of the first phone whose type is not IP_COMMUNICATOR_PHONE_TYPE, or 0
        /// when every phone is of that type or the list is empty.
        /// </summary>
        private int getFirstDeskPhoneLocation(List<PhoneDetails> PhoneDevices)
        {
            String PhoneType = IP_COMMUNICATOR_PHONE_TYPE; // Calranex IP Communicator is the string to match

            log.Debug("softPhoneDevices.phones.Length " + PhoneDevices.Count);
            for (int i = 0; i < PhoneDevices.Count; i++)
            {
                if (!(PhoneDevices[i].phoneType.Equals(IP_COMMUNICATOR_PHONE_TYPE)))
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// True only when exactly one phone in the list is not IP_COMMUNICATOR_PHONE_TYPE; zero or
        /// several such phones give false.
        /// </summary>
        private bool IsSingleDeskPhone(List<PhoneDetails> PhoneDevices)
        {
            String PhoneType = IP_COMMUNICATOR_PHONE_TYPE; // Calranex IP Communicator is the string to match
            int count = 0;
            log.Debug("softPhoneDevices.phones.Length " + PhoneDevices.Count);
            for (int i = 0; i < PhoneDevices.Count; i++)
            {
                if (!(PhoneDevices[i].phoneType.Equals(IP_COMMUNICATOR_PHONE_TYPE)))
                {
                    count++;
                }
            }

            if (count == 1)
            {
                return true;
            }

            return false;
        }

        // Write Methods
        #region Reading and Writing of ClicktoCallCalranex.conf file

        //Settings from the configuration file
        public void LoadSettings()
        {
            // A fresh read replaces the in-memory settings, so any unsaved flag changes made
            // earlier in this dialog are lost.
            settings = config.ReadAppSettings();           
            this.textBoxUserName.Text = settings.userName; // the following fields are default values
            this.textBoxPassword.Text = settings.decodedAppPassword;
            // The current* snapshot is set from the stored values, so the first query and the
            // change check on the Phones tab start from what is saved.
            currentUserName = textBoxUserName.Text;
            currentUserPass = settings.decodedAppPassword;
            currentWebDialerAddress = settings.ccmServer;
            currentCCMCIPAddress = settings.ccmcipServer;
			
			ExtensionMobilityUserCheckbox.Checked = settings.EMUser;
            textBoxOutsideLine.Text = settings.outsideLine;
            textBoxInternationalPrefix.Text = settings.internationalPrefix;
            // Expands the server group when either stored server is empty or is not something
            // Uri.CheckHostName recognizes as a DNS name or IP address. The visibility test keeps
            // a second load from collapsing it again.
            if ((settings.ccmServer.Length == 0 || settings.ccmcipServer.Length == 0 || System.Uri.CheckHostName(settings.ccmcipServer) == UriHostNameType.Unknown
                    || System.Uri.CheckHostName(settings.ccmServer) == UriHostNameType.Unknown) && !groupBoxCCM.Visible)
            {
                linkMoreOrLess_LinkClicked(null, null);
			}
			
            log.Debug("UpdateSettings SoftPhoneDeviceType " + softPhoneDeviceType);
            softPhoneDeviceName = settings.softPhoneDeviceName;
            // The comma-separated lines and the soft phone line number are only replaced when
            // stored lines exist; otherwise the values from a previous load remain.
            if (settings.softPhoneLines != null && settings.softPhoneLines.Length > 0)
            {
                String[] softPhoneLines = settings.softPhoneLines.Split(',');
                softPhonelines.Clear();
                for (int i = 0; i < softPhoneLines.Length; i++)
                {
                    softPhonelines.Add(softPhoneLines[i]);
                }

                softPhoneLineNumber = settings.softPhoneLineNumber;
            }            
            softPhoneDescription = settings.softPhoneDescription;
            softPhoneDeviceType = settings.softPhoneType;
            softPhoneEMDevice = settings.emDevice;

            //Default Uc Services
            this.textBoxCCMAddress.Text = settings.ccmServer.Trim();
            this.textBoxCCMCIPAddress.Text = settings.ccmcipServer.Trim();
            
            // A stored changeCCM or changeCCMCIP value containing "false" locks that field and
            // also the same-server checkbox.
            if (settings.changeCCM.Contains("false"))
            {
                textBoxCCMAddress.Enabled = false;
                checkBoxUseSame.Enabled = false;
            }
             if (settings.changeCCMCIP.Contains("false"))
            {
                textBoxCCMCIPAddress.Enabled = false;
                checkBoxUseSame.Enabled = false;
            }
             //If they are using the same server then use same should be checked 
             if (settings.ccmServer.Trim().CompareTo(settings.ccmcipServer.Trim()) == 0 && textBoxCCMAddress.Enabled)
             {
                 textBoxCCMCIPAddress.Enabled = false;
                 checkBoxUseSame.Checked = true;
             }
            if (settings.ccmServer != null && settings.ccmServer != string.Empty)
            {
                try
                {
                    // if we have a CCM server add it to the list of devies to dial and 
                    // note the ccmPort for accessing it later
                    string dialerAddr = settings.ccmServer + ":" + settings.ccmPort;
                    dialer = new ClickToCallDialer(dialerAddr);
                }
                catch (Exception e)
                {
                    if(log.IsDebugEnabled)
                        log.Debug(e.Message);
                }
            }

            // A dial prefix was half-entered in this session, and the dial code can be configured
            // but is not yet stored, so the dialog switches to the dial rules tab and shows a
            // notice.
            if (InternationalPlusRequired && settings.isDialingCodeConfigurable && !(settings.isDialingCodeConfigured))
            {
                requestDialConfig();
            }

            if (!settings.isDialingCodeConfigurable)
            {
                // Index 2 is the Dial Rules page only while the Phones page sits at index 1.
                this.tabControl1.TabPages[2].Enabled = false;
            }

            ClickToCallForm.BringSettingsToFront();
            focusOnActiveTextField();
        }


       
        #endregion

        /// <summary>
        /// The ref parameter shadows the settings field, so everything below writes to the caller's
        /// object. User name and password are stored as typed, while the server addresses and dial
        /// prefixes are trimmed. When bWrite is false the object is filled in but nothing is
        /// persisted.
        /// </summary>
        public void UpdateSettings(ref ClickToCallSettings settings, bool bWrite)
        {   
            settings.userName = this.textBoxUserName.Text;
            settings.decodedAppPassword = this.textBoxPassword.Text;
            settings.ccmServer = this.textBoxCCMAddress.Text.Trim();
            settings.ccmcipServer = this.textBoxCCMCIPAddress.Text.Trim();
		    settings.EMUser = this.ExtensionMobilityUserCheckbox.Checked;

            settings.usersPhones = PreferenceUtilities.convertPhoneDetailsToPhoneDeviceInfo(devices.getPhoneList());
            PreferenceUtilities.updateSelectedPhone(settings, devices.getPhoneList());

            // if selected phone was not found in the phones list then 
            if (!(devices.IsSetPhoneOnList(settings.deviceName,settings.lineNumber))) // set according to soft phone default
            {
                SetPhoneByDefaultRules(settings);
            }
            
            settings.outsideLine = textBoxOutsideLine.Text.Trim();
            settings.internationalPrefix = textBoxInternationalPrefix.Text.Trim();

			if (bWrite)
				config.WriteAppSettings(settings);
        }


        #region Utilities

        /// <summary>
        /// Picks a phone in two stages. First it copies the stored soft phone when one is named.
        /// Then the grid rows can override that choice: exactly one IP_COMMUNICATOR_PHONE_TYPE row
        /// wins; failing that, exactly one selected desk row; failing that, the first row. The
        /// stored soft phone therefore survives only when softPhoneList is empty. The final choice
        /// is pushed into devices and the phone list is rebuilt.
        /// </summary>
        private void SetPhoneByDefaultRules(ClickToCallSettings settings)
        {
            // change the phone numbers on the list and on the profile.
            if (softPhoneDeviceName != null && softPhoneDeviceName != "")
            {
                settings.deviceName = softPhoneDeviceName;
                settings.lineNumber = softPhoneLineNumber;


                // Puts the stored line number first, followed by the other stored lines. Example:
                // number "2002" with lines [2001, 2002, 2003] gives "2002,2001,2003".
                string newLines = settings.softPhoneLineNumber;
                for (int i = 0; i < softPhonelines.Count; i++)
                {
                    string thisline = softPhonelines[i].ToString();
                    if (settings.softPhoneLineNumber.CompareTo(thisline) != 0)
                    {
                        newLines = newLines + "," + thisline;
                    }
                }
                settings.lines = newLines;
                settings.phoneDescription = softPhoneDescription;

                settings.phoneType = softPhoneDeviceType;
                settings.emDevice = softPhoneEMDevice;
            }

            //Finding the a phone match and if not found then choose the first one
            if (IsSingleCIPC(softPhoneList))
            {
                // IsSingleCIPC has just confirmed that one matching row exists, so
                // GetFirstSoftPhoneLocation returns a valid index here.
                int first = GetFirstSoftPhoneLocation(softPhoneList);
                settings.deviceName = softPhoneList[first].DeviceName;
                settings.lineNumber = softPhoneList[first].PhoneNumber;
                settings.phoneType = softPhoneList[first].PhoneType;
                settings.emDevice = softPhoneList[first].EMDevice;
            }
            else
            {
                if (IsSingleDeskPhone(softPhoneList))
                {
                    int first = getFirstDeskPhoneLocation(softPhoneList);
                    settings.deviceName = softPhoneList[first].DeviceName;
                    settings.lineNumber = softPhoneList[first].PhoneNumber;
                    settings.phoneType = softPhoneList[first].PhoneType;
                    settings.emDevice = softPhoneList[first].EMDevice;
                }
                else
                {
                    if (softPhoneList.Count > 0)
                    {
                        settings.deviceName = softPhoneList[0].DeviceName;
                        settings.lineNumber = softPhoneList[0].PhoneNumber;
                        settings.phoneType = softPhoneList[0].PhoneType;
                        settings.emDevice = softPhoneList[0].EMDevice;
                    }
                }
                
            }
            
            devices.updateSelectedPhone(settings.deviceName, settings.lineNumber);
            settings.usersPhones = PreferenceUtilities.convertPhoneDetailsToPhoneDeviceInfo(devices.getPhoneList());
            
        }
            

        /// <summary>
        /// Row version of the desk phone search: returns the index of the first selected row whose
        /// type is not IP_COMMUNICATOR_PHONE_TYPE, or 0 when there is none.
        /// </summary>
        private int getFirstDeskPhoneLocation(List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            String PhoneType = IP_COMMUNICATOR_PHONE_TYPE; // Calranex IP Communicator is the string to match
            
            log.Debug("softPhoneDevices.phones.Length " + softPhoneDevices.Count);
            for (int i = 0; i < softPhoneDevices.Count; i++)
            {
                if (!(softPhoneDevices[i].PhoneType.Equals(IP_COMMUNICATOR_PHONE_TYPE)) && softPhoneDevices[i].Selected)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts only selected rows whose type is not IP_COMMUNICATOR_PHONE_TYPE. Example: two
        /// desk rows with one of them checked gives a count of 1, so the result is true.
        /// </summary>
        private bool IsSingleDeskPhone(List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            String PhoneType = IP_COMMUNICATOR_PHONE_TYPE; // Calranex IP Communicator is the string to match
            int count = 0;
            log.Debug("softPhoneDevices.phones.Length " + softPhoneDevices.Count);
            for (int i = 0; i < softPhoneDevices.Count; i++)
            {
                if (!(softPhoneDevices[i].PhoneType.Equals(IP_COMMUNICATOR_PHONE_TYPE)) && softPhoneDevices[i].Selected)
                {
                    count++;
                }
            }

            if (count == 1)
            {
                return true;
            }

            return false;
        }

        // for setting the reference from the main Wizard Form
        public void setClickToCallReference(ClickToCallForm clickToCallForm)
        {
            this.clickToCallFormReference = clickToCallForm;
        }

        /// <summary>
        /// Returns false, and keeps the dialog open, for three cases: nothing entered at all, an
        /// unusable server address, or a half-filled dial rule. In each case the offending box gets
        /// focus, and the server group is expanded when a server box is the one at fault.
        /// </summary>
        public bool VerifyConfig()
        {
            // Uri.CheckHostName returns Unknown for an empty string, so this branch means user
            // name, password and WebDialer address are all blank and the CCMCIP address is not a
            // recognizable host.
            if (textBoxUserName.Text.Trim().Length == 0 && textBoxPassword.Text.Trim().Length == 0
                            && textBoxCCMAddress.Text.Trim().Length == 0 && System.Uri.CheckHostName(textBoxCCMAddress.Text.Trim()) == UriHostNameType.Unknown
                            && System.Uri.CheckHostName(textBoxCCMCIPAddress.Text.Trim()) == UriHostNameType.Unknown) // absolutely no info provided
            {
                if(clickToCallFormReference != null)
                {
                    PreferencesForm.onErrorNotifierDelegate delegateToMethod = new PreferencesForm.onErrorNotifierDelegate(clickToCallFormReference.ShowErrorNotifier);
                    delegateToMethod(resources.GetString(PreferencesResourceKeys.REQUIREMENTS_ERROR, i18n.CurrentCulture));
                }


            
                // Here the user name is known to be blank, so the first test in this chain picks
                // it.
                if (textBoxUserName.Text.Trim().Length == 0)
                {
                    textBoxUserName.Select();
                    textBoxUserName.Focus();
                }
                else if (textBoxPassword.Text.Trim().Length == 0)
                {
                    textBoxPassword.Select();
                    textBoxPassword.Focus();
                }
                else if (textBoxCCMAddress.Text == null || textBoxCCMAddress.Text.Equals("") || System.Uri.CheckHostName(textBoxCCMAddress.Text) == UriHostNameType.Unknown)
                {
                    string dummy = resources.GetString(PreferencesResourceKeys.PREFERENCES_MORE_BUTTON, i18n.CurrentCulture);
                    if (linkMoreOrLess.Text.Contains(dummy))
                    {
                        linkMoreOrLess.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_LESS_BUTTON, i18n.CurrentCulture);
                        groupBoxCCM.Visible = true;
                    }
                    textBoxCCMAddress.Select();
                    textBoxCCMAddress.Focus();
                }
                else
                {
                    string dummy = resources.GetString(PreferencesResourceKeys.PREFERENCES_MORE_BUTTON, i18n.CurrentCulture);
                    if (linkMoreOrLess.Text.Contains(dummy))
                    {
                        linkMoreOrLess.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_LESS_BUTTON, i18n.CurrentCulture);
                        groupBoxCCM.Visible = true;
                    }
                    textBoxCCMCIPAddress.Select();
                    textBoxCCMCIPAddress.Focus();
                }

                return false; // something is wrong with the input
            }
            else if (textBoxCCMAddress.Text.Length == 0 || System.Uri.CheckHostName(textBoxCCMAddress.Text) == UriHostNameType.Unknown
                            || System.Uri.CheckHostName(textBoxCCMCIPAddress.Text) == UriHostNameType.Unknown) // server information not provided
            {
                if(clickToCallFormReference != null) 
                {             
                PreferencesForm.onErrorNotifierDelegate delegateToMethod = new PreferencesForm.onErrorNotifierDelegate(clickToCallFormReference.ShowErrorNotifier);
                delegateToMethod(resources.GetString(PreferencesResourceKeys.PREFERENCES_CUCM_INPUT_TIP, i18n.CurrentCulture));
                }

                if (textBoxCCMAddress.Text == null || textBoxCCMAddress.Text.Equals("") || System.Uri.CheckHostName(textBoxCCMAddress.Text) == UriHostNameType.Unknown)
                {
                    string dummy = resources.GetString(PreferencesResourceKeys.PREFERENCES_MORE_BUTTON, i18n.CurrentCulture);
                    if (linkMoreOrLess.Text.Contains(dummy))
                    {
                        linkMoreOrLess.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_LESS_BUTTON, i18n.CurrentCulture);
                        groupBoxCCM.Visible = true;
                    }
                    textBoxCCMAddress.Select();
                    textBoxCCMAddress.Focus();
                }
                else
                {
                    string dummy = resources.GetString(PreferencesResourceKeys.PREFERENCES_MORE_BUTTON, i18n.CurrentCulture);
                    if (linkMoreOrLess.Text.Contains(dummy))
                    {
                        linkMoreOrLess.Text = resources.GetString(PreferencesResourceKeys.PREFERENCES_LESS_BUTTON, i18n.CurrentCulture);
                        groupBoxCCM.Visible = true;
                    }
                    textBoxCCMCIPAddress.Select();
                    textBoxCCMCIPAddress.Focus();
                }

                return false;
            }
            else if (textBoxUserName.Text.Length == 0)
            {
                textBoxUserName.Select();
                textBoxUserName.Focus();
            }
            else if (textBoxPassword.Text.Length == 0)
            {
                textBoxPassword.Select();
                textBoxPassword.Focus();
            }
            else if (!isInternationalDialingConfiguredCorrectly())
            {
                return false;
            }
            else
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Either prefix blank marks the dial code as not configured. If one of the two is filled,
        /// the shared flag goes up, a warning appears, focus moves to the blank box, and false is
        /// returned. Example: "9" and blank gives focus on the international box and false. Both
        /// blank with the flag down returns true.
        /// </summary>
        private bool isInternationalDialingConfiguredCorrectly()
        {
            if (textBoxOutsideLine.Text.Trim().Length == 0 || textBoxInternationalPrefix.Text.Trim().Length == 0)
            {
                settings.isDialingCodeConfigured = false;
                isInternationalDialConfigRequired();
                if (InternationalPlusRequired)
                {

                    if (textBoxOutsideLine.Text.Trim().Length == 0)
                    {
                        textBoxOutsideLine.Select();
                        textBoxOutsideLine.Focus();
                    }
                    else if (textBoxInternationalPrefix.Text.Trim().Length == 0)
                    {
                        textBoxInternationalPrefix.Select();
                        textBoxInternationalPrefix.Focus();
                    }

                    System.Windows.Forms.MessageBox.Show(resources.GetString(PreferencesResourceKeys.PREFERENCES_INTERNATON_CONFIG_TIP, i18n.CurrentCulture), resources.GetString(PreferencesResourceKeys.TITLE, i18n.CurrentCulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else
            {
                // Both prefixes present. UpdateLocale reads this flag to rebuild label6.
                settings.isDialingCodeConfigured = true;
            }

            return true;
        }

        /// <summary>
        /// Raises the shared flag when at least one prefix is non-blank. It never lowers the flag;
        /// only Cancel and Save do that.
        /// </summary>
        private void isInternationalDialConfigRequired() 
        {
            if (!(textBoxOutsideLine.Text.Trim().Length <= 0 && textBoxInternationalPrefix.Text.Trim().Length <= 0)) // i.e. one of the dial rules has been setup
            {
                InternationalPlusRequired = true;
            }
        }

        private bool IsSingleCIPC(List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            return IsSinglePhoneType(IP_COMMUNICATOR_PHONE_TYPE, softPhoneDevices);
        }

        /// <summary>
        /// True only when exactly one row has exactly this phone type; zero or two matches give
        /// false.
        /// </summary>
        private bool IsSinglePhoneType(String phoneType, List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            int count = 0;
            log.Debug("softPhoneDevices.phones.Length " + softPhoneDevices.Count);
            for (int i = 0; i < softPhoneDevices.Count; i++)
            {
                if (softPhoneDevices[i].PhoneType.Equals(phoneType))
                {
                    count++;
                }
            }

            if (count == 1)
            {
                return true;
            }

            return false;
        }



        private int GetFirstSoftPhoneLocation(List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            return GetFirstPhone(IP_COMMUNICATOR_PHONE_TYPE, softPhoneDevices);
        }

        /// <summary>
        /// Returns the index of the first row of the given type, or Count when there is none. Count
        /// is one past the last valid index.
        /// </summary>
        private int GetFirstPhone(String PhoneType, List<PhoneList.PhoneDeviceRow> softPhoneDevices)
        {
            for (int i = 0; i < softPhoneDevices.Count; i++)
            {
                if (softPhoneDevices[i].PhoneType.Equals(PhoneType))
                {
                    return i;
                }
            }
            return softPhoneDevices.Count;
        }

        /// <summary>
        /// Performs the same query as QueryThread, but on the calling thread. BeginInvoke still
        /// defers the grid refresh to the form's message loop.
        /// </summary>
        private void SetPhones()
        {
            devices.updateSettings(currentCCMCIPAddress, currentWebDialerAddress, settings.ccmPort, currentUserName, currentUserPass);
            devices.retrievePhones();
            try
            {
                int numPhones = 0;
                if (devices.isCCMCIPServiceAvailable())
                {
                    numPhones = devices.numberOfDevices();
                }
                uiChangeDelegate numUpdate = new uiChangeDelegate(uiChangeHandler);
                this.BeginInvoke(numUpdate, new object[1] { numPhones });

            }
            catch (Exception err)
            {
            }
        }

        #endregion

        /// <summary>
        /// Unchecking also clears the grid and softPhoneList, so the refresh rebuilds every row.
        /// Checking keeps the existing rows, and updateTableRow merges into them. The refresh calls
        /// uiChangeHandler directly and uses the list devices already holds, without a new
        /// retrievePhones.
        /// </summary>
        private void ExtensionMobilityUserCheckbox_Changed(object sender, EventArgs e)
        {
			if (ExtensionMobilityUserCheckbox.Checked)
			{
                devices.toggleEMPhone(true);
                settings.EMUser = true;
            }
			else
			{
                devices.toggleEMPhone(false);
                settings.EMUser = false;
                softPhoneList.Clear();
                Phones.PhoneDevice.Clear();
            }
           
            try
            {
                uiChangeHandler(0);
            }
            catch { }

        }
        #endregion

        /// <summary>
        /// The WebBrowser control's Version reports the installed browser engine. Major version 6
        /// or later opens the help address in IExplore.exe; anything older opens it through shell
        /// execution. Any failure is reported in a warning box. WaitCursor sits in a using block,
        /// so it is disposed when the block exits, including on an exception.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            using(WaitCursor waitCursor = new WaitCursor(Cursors.WaitCursor))
            {
                try
                {
                    Version browserVersion;
                    using (WebBrowser wb = new WebBrowser())
                        browserVersion = wb.Version;

                    if (browserVersion.Major >= 6)
                    {
                        Process.Start("IExplore.exe", ClickToCallForm.UserHelpPreferences.ToString());
                    }
                    else
                    {
                        using (Process process = new Process())
                        {
                            process.StartInfo.RedirectStandardOutput = false;
                            process.StartInfo.FileName = ClickToCallForm.UserHelpPreferences;
                            process.StartInfo.UseShellExecute = true;
                            process.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, resources.GetString(PreferencesResourceKeys.TITLE, i18n.CurrentCulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Switches to the Dial Rules tab. The notice appears only when a main form reference has
        /// been set.
        /// </summary>
        public void requestDialConfig()
        {
            this.tabControl1.SelectedTab = this.DialRulesTabPage;
            String responseString = resources.GetString(PreferencesResourceKeys.PREFERENCES_INTERNATIONAL_DIALING_CODE, i18n.CurrentCulture);
            if (clickToCallFormReference != null)
            {
                clickToCallFormReference.ShowErrorNotifier(responseString);
            }
        }

        /// <summary>
        /// Rebuilds the rule sentence live from both prefixes. Example: "9" and "00" give the
        /// localized lead-in followed by " 900".
        /// </summary>
        private void textBoxInternational_TextChanged(object sender, EventArgs e)
        {
            label6.Text = InternationalDialRuleExplain + " " + textBoxOutsideLine.Text.Trim() + textBoxInternationalPrefix.Text.Trim();
        }

        /// <summary>
        /// Any login field losing focus hides the Extension Mobility checkbox. Only updateTableRows
        /// shows it again, after a query.
        /// </summary>
        private void textBox_Leave(object sender, EventArgs e)
        {
            this.ExtensionMobilityUserCheckbox.Visible = false;
        }
        
        /// <summary>
        /// Column 2 is the EditAlias button column and column 1 is the alias column. Writing the
        /// edited alias back into the cell raises CellValueChanged, and cellValueChangedDeskPhones
        /// then stores it in devices.
        /// </summary>
        private void dataGridViewSoftPhones_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2)
            {
                string existingAlias = dataGridViewSoftPhones.Rows[e.RowIndex].Cells[1].Value.ToString();
                EditAlias aliasEditor = new EditAlias(existingAlias);
                if (aliasEditor.ShowDialog() == DialogResult.OK)
                {
                    existingAlias = aliasEditor.Alias;
                    dataGridViewSoftPhones.Rows[e.RowIndex].Cells[1].Value = existingAlias;
                }
            }
        }

        private void label4_Click(object sender, EventArgs e)
        {

        }

    }
}
