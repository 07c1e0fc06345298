using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Globalization;

using Calranex.ClickToCall.Common;

namespace Calranex.ClickToCall.Addins.PersonName

{
    /// <summary>
    /// Summary description for EditNumberForm.
    /// </summary>
    public class EditNumberForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelContactDetails;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.ComboBox PhoneNumberComboBox;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds Entry objects. Item i of PhoneNumberComboBox is built from entry i in the
        /// constructor, so a combobox index is also an index into this list.
        /// </summary>
        private ArrayList ContactPhoneList;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// This is the value ComboBox.SelectedIndex reports when no item is selected. It also marks
        /// a typed number that matches no entry.
        /// </summary>
        private const int INVALID_SELECTION = -1;
        /// <summary>
        /// Static, so each new form replaces it with the culture passed to its constructor.
        /// InitializeComponent reads it for every caption.
        /// </summary>
        private static CultureInfo
            currentCulture = System.Globalization.CultureInfo.CurrentCulture;

        private static ResourceManager
            locresources = new ResourceManager(
            "Calranex.ClickToCall.Addins.PersonName.EditNumberForm",
            Assembly.GetExecutingAssembly());

        /// <summary>
        /// INVALID_SELECTION while the text matches no entry. While it is, PhoneType and
        /// ContactName return empty strings.
        /// </summary>
        private int contactSelection = INVALID_SELECTION;

        /// <summary>
        /// Specification for the methods which are done across the thread boundary
        /// </summary>
        /// <param name="change"></param>
        public delegate void InvokeDelegate(String change);

        /// <summary>
        /// Constructor - 
        /// </summary>
        /// <param name="clickToCallCurrentCulture"> The current culture is the language of the operating system the Add-in is running on</param> 
        /// <param name="contactPhoneList"></param>
        public EditNumberForm(CultureInfo clickToCallCurrentCulture, ArrayList contactPhoneList)
        {
            // Must run before InitializeComponent, which loads the button, label and title texts
            // in this culture.
            currentCulture = clickToCallCurrentCulture;
            // Must be set before PhoneNumberComboBox.Text is assigned below, because that raises
            // TextChanged and PhoneNumberComboBox_TextUpdate reads this list.
            this.ContactPhoneList = contactPhoneList;
            InitializeComponent();

            if (ContactPhoneList.Count > 0)
            {
                foreach (Entry verbContact in ContactPhoneList)
                {
                    // Item text is "name (number)". PhoneNumber and PhoneNumberComboBox_TextUpdate
                    // compare against this exact format, so change all three together.
                    PhoneNumberComboBox.Items.Add(verbContact.getName() +
                        " (" + verbContact.getNumber() + ")");
                }

                // The first entry's bare number is shown; TextChanged selects the entry it matches.
                String tempText = ((Entry)ContactPhoneList[0]).getNumber();
                labelContactDetails.Text = ((Entry)ContactPhoneList[0]).getResolverName() +
                    " - " + ((Entry)ContactPhoneList[0]).getName() + " (" +
                    ((Entry)ContactPhoneList[0]).getNumber() + ")";
                // Raises TextChanged. PhoneNumberComboBox_TextUpdate then rewrites the label for
                // the last entry with this number.
                PhoneNumberComboBox.Text = tempText;
                // put the cursor at the beginning
                PhoneNumberComboBox.Select(0, 0);

            }
            else
            {
                // With no stored numbers the user has to type one, so the label prompts for it and
                // there is no drop-down to open.
                labelContactDetails.Text = locresources.GetString(
                    EditNumberFormResourceKeys.TYPE_PHONE_NUMBER, currentCulture);
                PhoneNumberComboBox.DropDownStyle = ComboBoxStyle.Simple;

            }
        }

        /// <summary>
        /// This function will run when the user uses his/her keyboard or mouse to select a
        /// contact name (from a drop down list)
        /// </summary>
        /// <param name="sender">The object which initiated the event</param>
        /// <param name="e">Unused parameter</param>
        private void PhoneNumberComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Wired to SelectedIndexChanged in InitializeComponent, so this also runs when the
            // index changes from code. An index of -1 keeps the previous contactSelection.
            if (PhoneNumberComboBox.SelectedIndex != INVALID_SELECTION)
            {
                // A valid index into ContactPhoneList, because the items were added in list order.
                contactSelection = PhoneNumberComboBox.SelectedIndex;
                String tempNumber = ((Entry)ContactPhoneList[contactSelection]).getNumber();
                labelContactDetails.Text = ((Entry)ContactPhoneList[contactSelection]).getResolverName() +
                    " - " + ((Entry)ContactPhoneList[contactSelection]).getName() + " (" +
                    ((Entry)ContactPhoneList[contactSelection]).getNumber() + ")";
                // Posted rather than set here. The combobox shows the selected item's "name
                // (number)" text once selection handling ends, which would replace a Text set
                // inside this handler.
                PhoneNumberComboBox.BeginInvoke(new InvokeDelegate(this.ChangeComboBoxText), new object[] { tempNumber });

            }
        }

        /// <summary>
        /// This function is an invoke method which is ment to update the combobox text
        /// property when the user has selected a pre-defined contact's phone numbers
        /// </summary>
        /// <param name="change"> the string property which will determine which text is to be displayed in the 
        /// combobox</param>
        private void ChangeComboBoxText(String change)
        {
            // Raises TextChanged. The bare number matches the entry, so the label keeps its
            // details and contactSelection stays as chosen.
            PhoneNumberComboBox.Text = change;
            PhoneNumberComboBox.Select(0, 0); // put the cursor at the beginning
        }

        /// <summary>
        /// This property will return the phone number to the caller 
        /// of this class. 
        /// After the user selects or types a number for a contact this property will store the phone number which will then be used to make
        /// outgoing calls with the help of MakeCallModal (since phone numbers are stored in a 
        /// sorted order)
        /// </summary>
        public String PhoneNumber
        {
            get
            {
                // Returns the bare number only while the text is still the selected item's "name
                // (number)" form, e.g. "Mobile (123)" gives "123". Otherwise the text is returned
                // as typed or edited.
                if ((contactSelection >= 0) && (contactSelection < ContactPhoneList.Count))
                    if (PhoneNumberComboBox.Text.CompareTo(((Entry)
                        ContactPhoneList[contactSelection]).getName() + " (" +
                        ((Entry)ContactPhoneList[contactSelection]).getNumber() +
                        ")") == 0)
                    {
                        return ((Entry)ContactPhoneList[contactSelection]).getNumber();
                    }
                return PhoneNumberComboBox.Text;
            }
        }


        /// <summary>
        /// The phone number type specifies if the phone number was a work phone number
        /// or a mobile number.
        /// This property will return the phone number name to the caller, examples include
        /// Home, Mobile, Work, etc.
        /// </summary>
        public String PhoneType
        {
            get
            {
                // contactSelection only comes from SelectedIndex, so when it is not -1 it is below
                // the list count.
                if (contactSelection >= 0)
                    return ((Entry)ContactPhoneList[contactSelection]).getName();
                else return "";
            }
        }


        /// <summary>
        /// This property will return the contact name from the contact select
        /// by the user. This contact name (supplied by the backend) is the same as 
        /// the name which Outlook uses for the contact.
        /// </summary>
        public String ContactName
        {
            get
            {
                // Empty when the number was typed rather than picked from the list.
                if (contactSelection >= 0)
                    return ((Entry)ContactPhoneList[contactSelection]).getResolverName();
                else return "";
            }
        }


        /// <summary>
        /// This event func will automatically be called whenever the user types text in the drop down combobox/textbox
        /// This updates the text displayed in the contact details label. This event function
        /// does not updxate the field if the user has selected a contact from the combobox
        /// Refer to PhoneNumberComboBox_SelectionChangeCommitted for the current behavior
        /// </summary>
        /// <param name="sender">The object which called this function</param>
        /// <param name="e">The object's args</param>
        private void PhoneNumberComboBox_TextUpdate(object sender, System.EventArgs e)
        {
            // Handles TextChanged of both the combobox and the form itself (see
            // InitializeComponent).
            bool flagNameFound = false;
            int index = 0;

            // With no entries there is nothing to match, and the label keeps the prompt set in the
            // constructor.
            if ((ContactPhoneList == null) || (ContactPhoneList.Count == 0))
            {
                return;
            }
            // A match is either the bare number or the "name (number)" item text. There is no
            // break, so if several entries share a number the last one wins.
            for (int i = 0; i < ContactPhoneList.Count; i++)
                if ((PhoneNumberComboBox.Text.CompareTo(((Entry)ContactPhoneList[i])
                    .getNumber()) == 0) ||
                    PhoneNumberComboBox.Text.CompareTo(((Entry)ContactPhoneList[i])
                    .getName() + " (" + ((Entry)ContactPhoneList[i]).getNumber() + ")") == 0)
                {
                    flagNameFound = true;
                    index = i;
                }
            // A match refreshes the label and selects the matched entry.
            if (flagNameFound == true)
            {
                contactSelection = index;
                labelContactDetails.Text = ((Entry)ContactPhoneList[index])
                    .getResolverName() + " - " + ((Entry)ContactPhoneList[index])
                    .getName() + " (" + ((Entry)ContactPhoneList[index]).getNumber() + ")";
            }
            else
            {
                labelContactDetails.Text =
                    locresources.GetString(
                    EditNumberFormResourceKeys.CALL_THIS_NUMBER, currentCulture);
                // Unmatched text is a free number. PhoneNumber returns it as typed, and PhoneType
                // and ContactName return empty strings.
                contactSelection = INVALID_SELECTION;
            }
        }

        /// <summary>
        /// This function makes sure the cursor is at the beginning of the combobox when the form is shown
        /// </summary>
        /// <param name="sender">The object which called this function</param>
        /// <param name="e">The object's args</param>
        private void EditNumberForm_Shown(object sender, System.EventArgs e)
        {
            PhoneNumberComboBox.Select(0, 0);// put the cursor at the beginning
        }

        #region Recommended by Microsoft components

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(EditNumberForm));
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
            this.labelContactDetails.Text = locresources.GetString(
                EditNumberFormResourceKeys.CONTACT_DETAILS_LABEL, currentCulture);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(161, 76);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 22);
            this.buttonCancel.TabIndex = 8;
            this.buttonCancel.Text = locresources.GetString(
                EditNumberFormResourceKeys.CANCEL, currentCulture);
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
            this.buttonOK.Text = locresources.GetString(
                EditNumberFormResourceKeys.OK, currentCulture);
            //
            //PhoneNumberComboBox
            //
            this.PhoneNumberComboBox.DisplayMember = "name";
            this.PhoneNumberComboBox.Location = new System.Drawing.Point(13, 33);
            this.PhoneNumberComboBox.Name = "PhoneNumberComboBox";
            this.PhoneNumberComboBox.Size = new System.Drawing.Size(295, 21);
            this.PhoneNumberComboBox.TabIndex = 6;
            this.PhoneNumberComboBox.SelectedIndexChanged +=
                new System.EventHandler(this.PhoneNumberComboBox_SelectionChangeCommitted);
            this.PhoneNumberComboBox.TextChanged +=
                new System.EventHandler(this.PhoneNumberComboBox_TextUpdate);
            //
            //label1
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
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditNumberForm";
            this.Text = locresources.GetString(
                EditNumberFormResourceKeys.EDIT_PHONE_NUMBER_TITLE, currentCulture);
            this.TopMost = true;
            this.TextChanged += new System.EventHandler(this.PhoneNumberComboBox_TextUpdate);
            this.Shown += new System.EventHandler(this.EditNumberForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
