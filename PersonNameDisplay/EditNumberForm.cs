/*
 * Dialog that lets the user pick one of a contact's numbers or type another, then exposes the
 * chosen number, type and contact name to the caller after ShowDialog returns OK. The combo box
 * lists each entry as "name (number)", in the same order as ContactPhoneList, so a list index and
 * an entry index are the same. The shared field contactSelection holds the matched entry index, or
 * -1 when the text matches no entry; the TextChanged and SelectedIndexChanged handlers keep it and
 * the details label up to date. PhoneNumber, PhoneType and ContactName read it to decide between
 * entry data and raw text.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Reflection;
using System.Collections;
using System.Windows.Forms;


namespace PersonNameDisplay
{
    public class EditNumberForm : Form
    {
        private Label labelContactDetails;
        private Button buttonCancel;
        private Button buttonOK;
        private ComboBox PhoneNumberComboBox;
        private Label label1;

        /// <summary>
        /// Supplied by the caller; its order must match the combo box items.
        /// </summary>
        private ArrayList ContactPhoneList;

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
            this.labelContactDetails = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.PhoneNumberComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelContactDetails
            // 
            this.labelContactDetails.AutoSize = true;
            this.labelContactDetails.Location = new System.Drawing.Point(10, 10);
            this.labelContactDetails.Name = "labelContactDetails";
            this.labelContactDetails.Size = new System.Drawing.Size(79, 13);
            this.labelContactDetails.TabIndex = 9;
            this.labelContactDetails.Text = "Contact Details";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(161, 76);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 22);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = locresources.GetString(EditNumberFormResourceKeys.CANCEL, currentCulture);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOK.BackColor = System.Drawing.SystemColors.Control;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(83, 76);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(72, 22);
            this.buttonOK.TabIndex = 7;
            this.buttonOK.Text = locresources.GetString(EditNumberFormResourceKeys.OK, currentCulture);
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // PhoneNumberComboBox
            // 
            this.PhoneNumberComboBox.DisplayMember = "name";
            this.PhoneNumberComboBox.Location = new System.Drawing.Point(13, 33);
            this.PhoneNumberComboBox.Name = "PhoneNumberComboBox";
            this.PhoneNumberComboBox.Size = new System.Drawing.Size(295, 21);
            this.PhoneNumberComboBox.TabIndex = 6;
            this.PhoneNumberComboBox.SelectedIndexChanged += new System.EventHandler(this.PhoneNumberComboBox_SelectionChangeCommitted);
            this.PhoneNumberComboBox.TextChanged += new System.EventHandler(this.PhoneNumberComboBox_TextUpdate);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 5;
            // 
            // EditNumberForm
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(319, 109);
            this.Controls.Add(this.labelContactDetails);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.PhoneNumberComboBox);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(locresources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditNumberForm";
            this.Text = locresources.GetString(EditNumberFormResourceKeys.EDIT_PHONE_NUMBER_TITLE, currentCulture);
            this.TopMost = true;
            this.TextChanged += new System.EventHandler(this.PhoneNumberComboBox_TextUpdate);
            this.Shown += new System.EventHandler(this.EditNumberForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// -1 means the current text matches no entry, so the properties fall back to typed text or
        /// empty strings.
        /// </summary>
        private int contactSelection = -1;
        /// <summary>
        /// Static, so the culture passed to the most recently built dialog applies to every
        /// instance.
        /// </summary>
        static CultureInfo currentCulture = System.Globalization.CultureInfo.CurrentCulture; 
    
        private static System.Resources.ResourceManager locresources =
                        new System.Resources.ResourceManager("PersonNameDisplay.EditNumberForm", System.Reflection.Assembly.GetExecutingAssembly()); 

        public delegate void InvokeDelegate(string change);

        public EditNumberForm(CultureInfo clickToCallCurrentCulture, ArrayList contactPhoneList)
        {
            // Must come before InitializeComponent, which reads currentCulture for the button and
            // title texts.
            currentCulture = clickToCallCurrentCulture;
            
            this.ContactPhoneList = contactPhoneList;

            this.InitializeComponent();

            // With no entries the combo box becomes a plain text field and the label asks the user
            // to type a number.
            if (ContactPhoneList.Count > 0)
            {
                // Populate the combo box with all the phone numbers & types for the contact.
                foreach (Entry e in ContactPhoneList)
                {
                    // This "name (number)" form is also rebuilt in PhoneNumber and
                    // PhoneNumberComboBox_TextUpdate; all three must match for matching to work.
                    this.PhoneNumberComboBox.Items.Add(e.getName() + " (" + e.getNumber() + ")");
                }

                // Select the first phoneNumber on the stack.  This has the highest priority
                string number = ((Entry)ContactPhoneList[0]).getNumber();
                labelContactDetails.Text = ((Entry)ContactPhoneList[0]).getResolverName() + " - " + ((Entry)ContactPhoneList[0]).getName() +
                                    " (" + ((Entry)ContactPhoneList[0]).getNumber() + ")"; 
                                    
                // Setting Text raises TextChanged, so the matching logic runs once here and
                // selects the matching entry.
                this.PhoneNumberComboBox.Text = number;
                // Places the caret at the start without selecting text.
                this.PhoneNumberComboBox.Select(0, 0);
            }
            else
            {
                labelContactDetails.Text = locresources.GetString(EditNumberFormResourceKeys.TYPE_PHONE_NUMBER, currentCulture);
                this.PhoneNumberComboBox.DropDownStyle = ComboBoxStyle.Simple;
            }

        }

        private void PhoneNumberComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // We already have the index of the combo box. So, directly use that to update the
            // combo box and the label values.
            if (PhoneNumberComboBox.SelectedIndex != -1)
            {
                // Item order equals list order, so the selected index is used directly as the
                // entry index.
                contactSelection = PhoneNumberComboBox.SelectedIndex;
                string newText = ((Entry)ContactPhoneList[contactSelection]).getNumber();
                labelContactDetails.Text = ((Entry)ContactPhoneList[contactSelection]).getResolverName() + " - " + ((Entry)ContactPhoneList[contactSelection]).getName() +
                                    " (" + ((Entry)ContactPhoneList[contactSelection]).getNumber() + ")";
                
                // Posted to the message queue so the text is replaced only after the current
                // selection change has finished.
                this.PhoneNumberComboBox.BeginInvoke(new InvokeDelegate(ChangeComboBoxText), new object[] { newText });
            }
        }

        private void ChangeComboBoxText(string change)
        {
            // Setting Text raises TextChanged, which matches the bare number and keeps
            // contactSelection on that entry.
            this.PhoneNumberComboBox.Text = change;
            this.PhoneNumberComboBox.Select(0, 0);
        }

        public string PhoneNumber
        {
            get
            {
                // When the text is still the full "name (number)" of the selected entry, only the
                // number is returned; otherwise the text is returned as typed, for example an
                // edited number.
                if (contactSelection >= 0 && contactSelection < ContactPhoneList.Count)
                {
                    // If we've selected a number, then we need to return number for that entry.
                    if (PhoneNumberComboBox.Text.CompareTo(((Entry)ContactPhoneList[contactSelection]).getName() + " (" + ((Entry)ContactPhoneList[contactSelection]).getNumber() + ")") == 0)
                    {
                        return ((Entry)ContactPhoneList[contactSelection]).getNumber();
                    }
                }
                return PhoneNumberComboBox.Text;
            }
        }

        public string PhoneType
        {
            get
            {
                // Both return empty strings when the text matches no entry.
                return contactSelection >= 0 ? ((Entry)ContactPhoneList[contactSelection]).getName() : "";
            }
        }

        public string ContactName
        {
            get
            {
                return contactSelection >= 0 ? ((Entry)ContactPhoneList[contactSelection]).getResolverName() : "";
            }
        }

        /// <summary>
        /// Handles text changes of both the combo box and the form. A match updates the label and
        /// selects the matched entry, while no match resets contactSelection.
        /// </summary>
        private void PhoneNumberComboBox_TextUpdate(object sender, EventArgs e)
        {
            bool matchFound = false;
            int itemMatched = 0;

            // With no entries there is nothing to match, so contactSelection stays -1.
            if (ContactPhoneList == null || ContactPhoneList.Count == 0)
            {
                return;
            }

            // Check for any of the matches - either the name and phone number or the phone number alone.
            // Sets the label accordingly along with the item matched
            for (int index = 0; index < ContactPhoneList.Count; index++)
            {
                // Text matches either the bare number or the full "name (number)"; the loop does
                // not stop, so if two entries share a number the later one wins.
                if (((this.PhoneNumberComboBox.Text.CompareTo(((Entry)ContactPhoneList[index]).getNumber())) == 0 ||
                     (this.PhoneNumberComboBox.Text.CompareTo(((Entry)ContactPhoneList[index]).getName() + " (" +
                      ((Entry)ContactPhoneList[index]).getNumber() + ")")) == 0))
                {
                    matchFound = true;
                    itemMatched = index;
                }
            }

            // Confirm if the match is found and change the selection.
            if (matchFound)
            {
                contactSelection = itemMatched;
                labelContactDetails.Text = ((Entry)ContactPhoneList[itemMatched]).getResolverName() + " - " +
                                    ((Entry)ContactPhoneList[itemMatched]).getName() + " (" +
                                    ((Entry)ContactPhoneList[itemMatched]).getNumber() + ")";
            }
            else
            {
                labelContactDetails.Text = locresources.GetString(EditNumberFormResourceKeys.CALL_THIS_NUMBER, currentCulture);

                // contactSelection is used to index into ContactPhoneList to figure out
                // PhoneNumber, PhoneType etc.  -1 tells them to use the typed text
                contactSelection = -1;
            }
        }

        // Before the call is made put the cursor in front of the text
        private void EditNumberForm_Shown(object sender, EventArgs e)
        {
            // Repeated here because showing the form can move the caret or select the text.
            this.PhoneNumberComboBox.Select(0, 0);
        }
    }

}
