/*
 * Shows a 16x16 click-to-call icon and, on click, a context menu with one "call" item per phone
 * number type of the resolved contact, plus an "edit and call" item. The menu is filled lazily:
 * the first click runs createArray, which builds the entries, labels the matching menu items and
 * shows them, then clears lookup so later clicks reuse arrayOfEntries. Each call item's handler
 * reads the entry at its fixed slot and passes it to comApi.MakeCall. The edit item collects every
 * entry that has a number, opens EditNumberForm and calls whatever the user confirms. Labels come
 * from resources in a culture chosen once from the registry.
 */
using System;
using Calranex.ClickToCall.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using Microsoft.Win32;

namespace PersonNameDisplay
{
    /*
     * This class shows the click to call icon and the context menu with the contact's phone numbers.
     * This is done so that we can save resources: only the first time the icon is clicked will the array
     * be filled with the commands (call this number, call this desk number) that will be displayed in the context menu.
     */
    public class CallMenu : Form
    {
        /// <summary>
        /// Slots 1 to 11 hold the eleven number types; slot 0 of the 12-element array is never
        /// filled, so slot i matches menu item i-1.
        /// </summary>
        private const int startingValue = 1;
        private const int maxValue = 12;

        public System.Windows.Forms.ContextMenuStrip CallMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolAssistant;
        private System.Windows.Forms.ToolStripMenuItem toolBusiness;
        private System.Windows.Forms.ToolStripMenuItem toolBusiness2;
        private System.Windows.Forms.ToolStripMenuItem toolCallBack;
        private System.Windows.Forms.ToolStripMenuItem toolCar;
        private System.Windows.Forms.ToolStripMenuItem toolCompany;
        private System.Windows.Forms.ToolStripMenuItem toolHome;
        private System.Windows.Forms.ToolStripMenuItem toolHome2;
        private System.Windows.Forms.ToolStripMenuItem toolMobile;
        private System.Windows.Forms.ToolStripMenuItem toolOther;
        private System.Windows.Forms.ToolStripMenuItem toolPrimary;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        private System.Windows.Forms.ToolStripMenuItem toolEditCall;
        private System.ComponentModel.IContainer components = null;
        
        // Allow the messages to be locally localized based on the OS locale
        private static string calranexUCPolicyKey = @"SOFTWARE\Calranex\ClickToCall";
        /// <summary>
        /// Reads the Language value under the policy key in HKLM and parses it as a locale ID. If
        /// the key or value is missing or doesn't parse, the exception is swallowed and 1033 is
        /// returned.
        /// </summary>
        public static int ClickToCallLocaleValue
        {
            get
            {
                int locale = 1033;  // en-us is default
                try
                {
                    RegistryKey localMachineKey = Microsoft.Win32.Registry.LocalMachine;
                    using (RegistryKey calranexUCPolicy = localMachineKey.OpenSubKey(calranexUCPolicyKey))
                    {
                        string languageCode = (string)calranexUCPolicy.GetValue("Language", 1033);
                        locale = int.Parse(languageCode);
                    }
                }
                catch (Exception e)
                {
                }

                return locale;
            }
        }

        /// <summary>
        /// Static initializers run in text order, so calranexUCPolicyKey must stay above this line.
        /// The registry is read once, when the class is first used, so a changed Language is only
        /// seen after a restart.
        /// </summary>
        private static System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo(ClickToCallLocaleValue);
        
        /// <summary>
        /// Static, so it exists before any instance field initializer below reads it.
        /// </summary>
        private static System.Resources.ResourceManager resources =
            new System.Resources.ResourceManager("PersonNameDisplay.CallMenu",
                System.Reflection.Assembly.GetExecutingAssembly());


        /// <summary>
        /// Instance field initializers run before the constructor body, so these labels are ready
        /// when InitializeComponent and createArray use them.
        /// </summary>
        string Assistant = resources.GetString(CallMenuResourceKey.CALL_ASSISTANT, currentCulture);
        string Business = resources.GetString(CallMenuResourceKey.CALL_BUSINESS, currentCulture);
        string Business2 = resources.GetString(CallMenuResourceKey.CALL_BUSINESS_II, currentCulture);
        string Callback = resources.GetString(CallMenuResourceKey.CALL_CALLBACK, currentCulture);
        string Car = resources.GetString(CallMenuResourceKey.CALL_CAR, currentCulture);
        string Company = resources.GetString(CallMenuResourceKey.CALL_COMPANY, currentCulture);
        string Home = resources.GetString(CallMenuResourceKey.CALL_HOME, currentCulture);
        string Home2 = resources.GetString(CallMenuResourceKey.CALL_HOME_II, currentCulture);
        string Mobile = resources.GetString(CallMenuResourceKey.CALL_MOBILE, currentCulture);
        string Other = resources.GetString(CallMenuResourceKey.CALL_OTHER, currentCulture);
        string Primary = resources.GetString(CallMenuResourceKey.CALL_PRIMARY, currentCulture);

        /// <summary>
        /// One call API object per menu; every MakeCall from this menu goes through it.
        /// </summary>
        Calranex.ClickToCall.Common.ClickToCallCOMAPI comApi = new ClickToCallCOMAPI();

        private string EDIT_AND_CALL = resources.GetString(CallMenuResourceKey.EDIT_WITH_CALL_WITH_DOTS, currentCulture);
        private string ENTRY_PREFIX = resources.GetString(CallMenuResourceKey.ENTRY_PREFIX, currentCulture);
        /// <summary>
        /// Null until the first icon click; afterwards slot i holds the entry for type i or a
        /// placeholder Entry(-1).
        /// </summary>
        private Entry[] arrayOfEntries = null;
        private string resolvedName = "";
        /// <summary>
        /// True until createArray has filled the menu once; menuShowing keeps the icon from hiding
        /// while the mouse moves into the menu.
        /// </summary>
        private bool lookup = true;
        private bool menuShowing = false;

        // The constructor that MUST be passed the cached name 
        public CallMenu(string name)
        {
            // The name is only stored here; no lookup happens until the icon is first clicked.
            InitializeComponent();
            resolvedName = name;
            lookup = true;
        }
   
        // Hides the context menu and the icon when the mouse leaves the context menu
        private void CallMenuStrip_MouseLeave(object sender, EventArgs e)
        {
            // Clearing menuShowing first keeps CallMenu_MouseLeave consistent if it fires
            // afterwards.
            menuShowing = false;
            CallMenuStrip.Hide();
            Hide();
        }

        private void CallMenu_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the icon to enter the open menu must not hide the form, so the icon hides
            // only when no menu is open.
            if (!menuShowing) Hide();
        }

        // The context menu is instantiated with values only the first time the menu is shown.
        // When the lookup is true it creates an array containing the commands to be displayed in the context menu
        private void CallMenu_Click(object sender, EventArgs e)
        {
            if (lookup)
            {
                // Building the entries can take a while, so a wait cursor is shown until
                // createArray returns.
                UseWaitCursor = true;
                Cursor = Cursors.WaitCursor;
                createArray(resolvedName);
                Cursor = Cursors.Default;
                UseWaitCursor = false;
            } 
            // Set before Show so a MouseLeave raised while the menu opens doesn't hide the icon.
            menuShowing = true;

            // The form is 16x16, so adding 16 to its screen position opens the menu at the icon's
            // bottom-right corner.
            int xValue = Location.X + 16;
            int yValue = Location.Y + 16;
            CallMenuStrip.Show(xValue, yValue);
        }

        // This method creates the array with the names, numbers and number types
        private void createArray(string text)
        {
            // lookup is checked again inside the lock so that only one caller ever fills the
            // array.
            lock (this)
            {
                if (lookup)
                {
                    // The array is sized maxValue so slots 1 to 11 can be indexed directly by type
                    // number.
                    arrayOfEntries = new Entry[maxValue];
                    for (int i = startingValue; i < maxValue; i++)
                    {
                        string type = string.Empty;

                        // The prefix is the command that comes before the contact number. (e.g. Call Assistant (919 - 555 - 5151)
                        switch (i)
                        {
                            case 1:
                                type = ENTRY_PREFIX + Assistant;
                                break;
                            case 2:
                                type = ENTRY_PREFIX + Business;
                                break;
                            case 3:
                                type = ENTRY_PREFIX + Business2;
                                break;
                            case 4:
                                type = ENTRY_PREFIX + Callback;
                                break;
                            case 5:
                                type = ENTRY_PREFIX + Car;
                                break;
                            case 6:
                                type = ENTRY_PREFIX + Company;
                                break;
                            case 7:
                                type = ENTRY_PREFIX + Home;
                                break;
                            case 8:
                                type = ENTRY_PREFIX + Home2;
                                break;
                            case 9:
                                type = ENTRY_PREFIX + Mobile;
                                break;
                            case 10:
                                type = ENTRY_PREFIX + Other;
                                break;
                            case 11:
                                type = ENTRY_PREFIX + Primary;
                                break;
                        }
                        // An entry whose getVerbID returns -1 leaves its menu item hidden and gets
                        // a placeholder instead.
                        Entry arrayEntry = new Entry(i, text, type);

                        if (arrayEntry.getVerbID() != -1)
                        {
                            arrayOfEntries[i] = arrayEntry;
                            // Menu items are zero-based, so type i uses item i-1; for example i =
                            // 9 labels item 8 (toolMobile) as prefix + Mobile + " (number)".
                            CallMenuStrip.Items[i-1].Text = type + " (" + arrayEntry.getNumber() + ")";
                            CallMenuStrip.Items[i-1].Visible = true;
                            // Item 11 is the separator; it becomes visible as soon as any type has
                            // an entry.
                            CallMenuStrip.Items[11].Visible = true;
                        }
                        else
                        {
                            arrayOfEntries[i] = new Entry(-1);
                        }
                    }
                    // Cleared even when no type produced an entry, so an empty result is not
                    // looked up again.
                    lookup = false;
                }
            }
        }

        // When the menu closes it hides itself
        private void CallMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Closing the menu by any means hides the icon as well.
            menuShowing = false;
            Hide();
        }

        // When the call commands are clicked it makes the call
        private void toolAssistant_Click(object sender, EventArgs e)
        {
            // Each handler's slot equals the case number used in createArray; these items become
            // visible only after that slot was filled.
            comApi.MakeCall(arrayOfEntries[1].getNumber(), arrayOfEntries[1].getName(), arrayOfEntries[1].getResolverName());
        }

        private void toolBusiness_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[2].getNumber(), arrayOfEntries[2].getName(), arrayOfEntries[2].getResolverName());
        }

        private void toolBusiness2_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[3].getNumber(), arrayOfEntries[3].getName(), arrayOfEntries[3].getResolverName());
        }

        private void toolCallBack_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[4].getNumber(), arrayOfEntries[4].getName(), arrayOfEntries[4].getResolverName());
        }

        private void toolCar_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[5].getNumber(), arrayOfEntries[5].getName(), arrayOfEntries[5].getResolverName());
        }

        private void toolCompany_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[6].getNumber(), arrayOfEntries[6].getName(), arrayOfEntries[6].getResolverName());
        }

        private void toolHome_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[7].getNumber(), arrayOfEntries[7].getName(), arrayOfEntries[7].getResolverName());
        }

        private void toolHome2_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[8].getNumber(), arrayOfEntries[8].getName(), arrayOfEntries[8].getResolverName());
        }

        private void toolMobile_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[9].getNumber(), arrayOfEntries[9].getName(), arrayOfEntries[9].getResolverName());
        }

        private void toolOther_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[10].getNumber(), arrayOfEntries[10].getName(), arrayOfEntries[10].getResolverName());
        }

        private void toolPrimary_Click(object sender, EventArgs e)
        {
            comApi.MakeCall(arrayOfEntries[11].getNumber(), arrayOfEntries[11].getName(), arrayOfEntries[11].getResolverName());
        }

        /// <summary>
        /// The edit item is visible from the start, so it may be clicked before createArray has
        /// run.
        /// </summary>
        private void toolEditCall_Click(object sender, EventArgs e)
        {
            ArrayList contactPhoneList = new ArrayList();
            for (int i = startingValue; i < maxValue; i++)
            {
                // Only the entries that have a number are passed to the dialog.
                if (arrayOfEntries != null && arrayOfEntries[i] != null)
                {
                    // Placeholder entries and entries with an empty number are left out, so the
                    // dialog lists only callable numbers.
                    if (arrayOfEntries[i].getNumber().Length > 0)
                    {
                        contactPhoneList.Add(arrayOfEntries[i]);
                    }
                }
            }

            // An empty list is passed when no numbers exist; the dialog then only offers a
            // free-text field.
            EditNumberForm tempEditNumberForm = new EditNumberForm(currentCulture, contactPhoneList);
            if (tempEditNumberForm.ShowDialog() == DialogResult.OK)
            {
                // Type and contact name are empty when the user typed a number that matches no
                // entry.
                comApi.MakeCall(tempEditNumberForm.PhoneNumber,
                          tempEditNumberForm.PhoneType,
                          tempEditNumberForm.ContactName);
            }
            // ShowDialog does not dispose the form on close, so it is disposed here whether or not
            // a call was made.
            tempEditNumberForm.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Call items start hidden and carry placeholder text; createArray replaces the text and
        /// shows only types that have a number.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resourceManager = new System.ComponentModel.ComponentResourceManager(typeof(CallMenu));
            this.CallMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolAssistant = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBusiness = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBusiness2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCallBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolCompany = new System.Windows.Forms.ToolStripMenuItem();
            this.toolHome = new System.Windows.Forms.ToolStripMenuItem();
            this.toolHome2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolMobile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolOther = new System.Windows.Forms.ToolStripMenuItem();
            this.toolPrimary = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolEditCall = new System.Windows.Forms.ToolStripMenuItem();
            this.CallMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // CallMenuStrip
            // 
            this.CallMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolAssistant,
            this.toolBusiness,
            this.toolBusiness2,
            this.toolCallBack,
            this.toolCar,
            this.toolCompany,
            this.toolHome,
            this.toolHome2,
            this.toolMobile,
            this.toolOther,
            this.toolPrimary,
            this.toolStripSeparator,
            this.toolEditCall});
            this.CallMenuStrip.Name = "contextMenuStrip1";
            this.CallMenuStrip.Size = new System.Drawing.Size(159, 274);
            this.CallMenuStrip.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.CallMenuStrip_Closed);
            this.CallMenuStrip.MouseLeave += new System.EventHandler(this.CallMenuStrip_MouseLeave);
            // 
            // toolAssistant
            // 
            this.toolAssistant.Name = "toolAssistant";
            this.toolAssistant.Size = new System.Drawing.Size(158, 22);
            this.toolAssistant.Text = "Assistant";
            this.toolAssistant.Visible = false;
            this.toolAssistant.Click += new System.EventHandler(this.toolAssistant_Click);
            // 
            // toolBusiness
            // 
            this.toolBusiness.Name = "toolBusiness";
            this.toolBusiness.Size = new System.Drawing.Size(158, 22);
            this.toolBusiness.Text = "Business";
            this.toolBusiness.Visible = false;
            this.toolBusiness.Click += new System.EventHandler(this.toolBusiness_Click);
            // 
            // toolBusiness2
            // 
            this.toolBusiness2.Name = "toolBusiness2";
            this.toolBusiness2.Size = new System.Drawing.Size(158, 22);
            this.toolBusiness2.Text = "Business2";
            this.toolBusiness2.Visible = false;
            this.toolBusiness2.Click += new System.EventHandler(this.toolBusiness2_Click);
            // 
            // toolCallBack
            // 
            this.toolCallBack.Name = "toolCallBack";
            this.toolCallBack.Size = new System.Drawing.Size(158, 22);
            this.toolCallBack.Text = "CallBack";
            this.toolCallBack.Visible = false;
            this.toolCallBack.Click += new System.EventHandler(this.toolCallBack_Click);
            // 
            // toolCar
            // 
            this.toolCar.Name = "toolCar";
            this.toolCar.Size = new System.Drawing.Size(158, 22);
            this.toolCar.Text = "Car";
            this.toolCar.Visible = false;
            this.toolCar.Click += new System.EventHandler(this.toolCar_Click);
            // 
            // toolCompany
            // 
            this.toolCompany.Name = "toolCompany";
            this.toolCompany.Size = new System.Drawing.Size(158, 22);
            this.toolCompany.Text = "Company";
            this.toolCompany.Visible = false;
            this.toolCompany.Click += new System.EventHandler(this.toolCompany_Click);
            // 
            // toolHome
            // 
            this.toolHome.Name = "toolHome";
            this.toolHome.Size = new System.Drawing.Size(158, 22);
            this.toolHome.Text = "Home";
            this.toolHome.Visible = false;
            this.toolHome.Click += new System.EventHandler(this.toolHome_Click);
            // 
            // toolHome2
            // 
            this.toolHome2.Name = "toolHome2";
            this.toolHome2.Size = new System.Drawing.Size(158, 22);
            this.toolHome2.Text = "Home";
            this.toolHome2.Visible = false;
            this.toolHome2.Click += new System.EventHandler(this.toolHome2_Click);
            // 
            // toolMobile
            // 
            this.toolMobile.Name = "toolMobile";
            this.toolMobile.Size = new System.Drawing.Size(158, 22);
            this.toolMobile.Text = "Mobile";
            this.toolMobile.Visible = false;
            this.toolMobile.Click += new System.EventHandler(this.toolMobile_Click);
            // 
            // toolOther
            // 
            this.toolOther.Name = "toolOther";
            this.toolOther.Size = new System.Drawing.Size(158, 22);
            this.toolOther.Text = "Other";
            this.toolOther.Visible = false;
            this.toolOther.Click += new System.EventHandler(this.toolOther_Click);
            // 
            // toolPrimary
            // 
            this.toolPrimary.Name = "toolPrimary";
            this.toolPrimary.Size = new System.Drawing.Size(158, 22);
            this.toolPrimary.Text = "Primary";
            this.toolPrimary.Visible = false;
            this.toolPrimary.Click += new System.EventHandler(this.toolPrimary_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(155, 6);
            this.toolStripSeparator.Visible = false;
            // 
            // toolEditCall
            // 
            this.toolEditCall.Name = "toolEditCall";
            this.toolEditCall.Size = new System.Drawing.Size(158, 22);
            this.toolEditCall.Text = EDIT_AND_CALL;
            this.toolEditCall.Click += new System.EventHandler(this.toolEditCall_Click);
            // 
            // CallMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = ((System.Drawing.Image)(resourceManager.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(16, 16);
            this.ContextMenuStrip = this.CallMenuStrip;
            this.ControlBox = false;
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(16, 16);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(16, 16);
            this.Name = "CallMenu";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CallMenu";
            this.TopMost = true;
            this.TransparencyKey = System.Drawing.Color.White;
            this.Click += new System.EventHandler(this.CallMenu_Click);
            this.MouseLeave += new System.EventHandler(this.CallMenu_MouseLeave);
            this.CallMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
