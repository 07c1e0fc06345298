/*
 * Shows a fixed-size, topmost about dialog whose texts are looked up by key from the AboutBox
 * resource set, in the culture that Locale.Instance reports, with the version read from the
 * running assembly. The constructor builds the controls and fills their texts. It then adds one
 * entry to a read-only list box for each value under a machine-wide registry key. UpdateLocale
 * runs in the constructor and again on Load, so the culture in effect when the form is shown is
 * the one displayed. AboutBoxResourceKeys supplies the key strings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using log4net;

using Microsoft.Win32;

using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.i18n;

namespace Calranex.ClickToCall.ClickToCall
{
    internal class AboutBox : Form
    {
        /// <summary>
        /// Used for the localized strings; its base name is this namespace plus ".AboutBox" in the
        /// executing assembly. It is separate from the ComponentResourceManager in
        /// InitializeComponent, which supplies only the icon.
        /// </summary>
        private ResourceManager resources = null;
        private Locale i18n = null;
        private ClickToCallConfig config = null;
        private const string WALLPAPER_DESIGNER_DESCRIPTION = "Wallpaper Designer";    // match QueryProducts class
        private const string RINGTONE_DESIGNER_DESCRIPTION = "Ringtone Designer";      // match QueryProducts class
        private const string OUTLOOK_TOOLBAR_DESCRIPTION = "Click To Dial Toolbar for Microsoft Outlook"; // match the display name in the registery
        private const string OFFICE_SMARTTAG_DESCRIPTION = "Click To Dial Smart Tag for Microsoft Office";    // match the display name in the registery

        /// <summary>
        /// Constructor
        /// </summary>
        public AboutBox()
        {
            // Must exist before UpdateLocale runs, because every label text is fetched through it.
            resources = new ResourceManager(this.GetType().Namespace + ".AboutBox", Assembly.GetExecutingAssembly());
            InitializeComponent();

            config = ClickToCallConfig.Instance;
            i18n = Locale.Instance;
            
            // Needs i18n assigned first; running it here as well as on Load means the labels
            // already hold localized text before the form is shown.
            UpdateLocale();


            // check for add-ins in registry
            try
            {
                // Each value under this key stands for one add-in, and the value's data, not its
                // name, is what gets listed. If the key is absent the list stays empty, and any
                // registry error is swallowed so the dialog still opens.
                using (RegistryKey hklmUCAddIn = Registry.LocalMachine.OpenSubKey("Software\\Calranex\\ClicktoCall\\Add-ins\\"))
                {
                    if (hklmUCAddIn != null)
                    {
                        string[] addInNames = hklmUCAddIn.GetValueNames();

                        foreach (string addInName in addInNames)
                        {
                            // A value with null data throws here and ends the loop; the empty
                            // catch keeps the entries already added.
                            string itemName = hklmUCAddIn.GetValue(addInName).ToString();

                            listBoxComponents.Items.Add(itemName);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void AboutBox_Load(object sender, EventArgs e)
        {
            UpdateLocale();
        }

        private void UpdateLocale()
        {
            this.Text = resources.GetString(AboutBoxResourceKeys.TITLE, i18n.CurrentCulture);
            labelProduct.Text = resources.GetString(AboutBoxResourceKeys.PRODUCT, i18n.CurrentCulture);
            labelVersion.Text = String.Format("{0} {1}", resources.GetString(AboutBoxResourceKeys.VERSION, i18n.CurrentCulture), AssemblyVersion);
            labelCopyright.Text = resources.GetString(AboutBoxResourceKeys.COPYRIGHT, i18n.CurrentCulture);
            labelComponents.Text = resources.GetString(AboutBoxResourceKeys.COMPONENTS, i18n.CurrentCulture);
            buttonClose.Text = resources.GetString(AboutBoxResourceKeys.OK, i18n.CurrentCulture);
        }

        /// <summary>
        /// Assembly / Product Version property
        /// </summary>
        public string AssemblyVersion
        {
            get
            {
                // Version.ToString() with no argument gives all four parts:
                // major.minor.build.revision.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.buttonClose = new System.Windows.Forms.Button();
            this.labelProduct = new System.Windows.Forms.Label();
            this.labelComponents = new System.Windows.Forms.Label();
            this.listBoxComponents = new System.Windows.Forms.ListBox();
            this.labelCopyright = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(155, 220);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "OK";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelProduct.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelProduct.Location = new System.Drawing.Point(16, 18);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Size = new System.Drawing.Size(114, 13);
            this.labelProduct.TabIndex = 2;
            this.labelProduct.Text = "Calranex Click-To-Call";
            // 
            // labelComponents
            // 
            this.labelComponents.AutoSize = true;
            this.labelComponents.Location = new System.Drawing.Point(16, 94);
            this.labelComponents.Name = "labelComponents";
            this.labelComponents.Size = new System.Drawing.Size(112, 13);
            this.labelComponents.TabIndex = 3;
            this.labelComponents.Text = "Installed compoments:";
            // 
            // listBoxComponents
            // 
            this.listBoxComponents.FormattingEnabled = true;
            this.listBoxComponents.Location = new System.Drawing.Point(19, 110);
            this.listBoxComponents.Name = "listBoxComponents";
            this.listBoxComponents.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.listBoxComponents.Size = new System.Drawing.Size(372, 82);
            this.listBoxComponents.TabIndex = 4;
            // 
            // labelCopyright
            // 
            this.labelCopyright.AutoSize = true;
            this.labelCopyright.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelCopyright.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelCopyright.Location = new System.Drawing.Point(16, 52);
            this.labelCopyright.Name = "labelCopyright";
            this.labelCopyright.Size = new System.Drawing.Size(179, 13);
            this.labelCopyright.TabIndex = 5;
            this.labelCopyright.Text = "Copyright © Calranex System Inc.";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.ForeColor = System.Drawing.SystemColors.Highlight;
            this.labelVersion.Location = new System.Drawing.Point(16, 35);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(93, 13);
            this.labelVersion.TabIndex = 6;
            this.labelVersion.Text = "Version 6.0.0.1";
            // 
            // AboutBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(417, 256);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelCopyright);
            this.Controls.Add(this.listBoxComponents);
            this.Controls.Add(this.labelComponents);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "About Calranex Click-To-Call";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.AboutBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label labelProduct;
        private System.Windows.Forms.Label labelComponents;
        private System.Windows.Forms.ListBox listBoxComponents;
        private System.Windows.Forms.Label labelCopyright;
        private System.Windows.Forms.Label labelVersion;
    }

    /// <summary>
    /// Each key is root, a dot and a suffix, so TITLE is "AboutBox.TITLE"; these must match the
    /// names in the AboutBox resource set.
    /// </summary>
    internal class AboutBoxResourceKeys
    {
        public static string root = "AboutBox";
        public static string TITLE = root + ".TITLE";
        public static string BANNER_TITLE = root + ".BANNER_TITLE";
        public static string PRODUCT = root + ".PRODUCT";
        public static string VERSION = root + ".VERSION";
        public static string COPYRIGHT = root + ".COPYRIGHT";
        public static string COMPONENTS = root + ".COMPONENTS";
        public static string OK = root + ".OK";
    }
}
