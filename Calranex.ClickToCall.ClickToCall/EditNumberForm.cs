/*
 * Lets the user edit a phone number, optionally by picking from a call history list. History
 * entries are added to the combo box in list order, so a combo index is also an index into
 * CallHistory. Choosing an entry records that index, shows the entry's tag above the box and swaps
 * in its bare number; typing clears the choice. The caller reads PhoneNumber, PhoneType and
 * ContactName after the dialog closes, and the latter two come from the chosen entry or are empty
 * when the text was typed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Data;
using System.Text;
using System.Windows.Forms;
using log4net;
using Calranex.ClickToCall.Common.Core;
using Calranex.ClickToCall.Common.i18n;

namespace Calranex.ClickToCall.ClickToCall
{
    public partial class EditNumberForm : Form
    {
        private static Locale i18n = Locale.Instance;
        /// <summary>
        /// The resource base name is the form's full type name.
        /// </summary>
        private static ResourceManager resources = new ResourceManager(typeof(EditNumberForm).FullName, Assembly.GetExecutingAssembly());
        public delegate void InvokeDelegate(String change);
        private List<ContactNumberDetails> CallHistory;

        public String PhoneNumber
        {
            // Returns whatever the box currently shows, typed or chosen; the value is not checked
            // against the history.
            get { return PhoneNumberComboBox.Text; }
        }
        /// <summary>
        /// -1 means no history entry is chosen; any other value indexes CallHistory, which is valid
        /// because the combo items mirror that list.
        /// </summary>
        private Int32 contactSelection = -1;

        public EditNumberForm()
        {
            InitializeComponent();
            useRightToLeft();
            buttonOK.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_OK,
                i18n.CurrentCulture);
            buttonCancel.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_CANCEL,
                i18n.CurrentCulture);
            labelContactDetails.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_CONTACT_DETAILS,
                i18n.CurrentCulture);
            this.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_TITLE,
                i18n.CurrentCulture);
            PhoneNumberComboBox.Focus();
            PhoneNumberComboBox.Select(0, 0);
        }
        private void useRightToLeft()
        {
            // This is an exact culture name match, so only ar-SA switches the box to right-to-left
            // and other Arabic cultures stay left-to-right.
            if (i18n.CurrentCulture.Name == "ar-SA")
            {
                PhoneNumberComboBox.RightToLeft = RightToLeft.Yes;
            }
        }
        
        public EditNumberForm(String phoneNumber, List<ContactNumberDetails> callHistory)
        {
            this.CallHistory = callHistory;
            InitializeComponent();
            useRightToLeft();
            buttonOK.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_OK,
                i18n.CurrentCulture);
            buttonCancel.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_CANCEL,
                i18n.CurrentCulture);
            labelContactDetails.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_CONTACT_DETAILS,
                i18n.CurrentCulture);
            this.Text = resources.GetString(ClickToCallFormResourceKeys.EDIT_NUMBER_FORM_TITLE,
                i18n.CurrentCulture);
            // With no history there is nothing to pick, so the box switches to the Simple style,
            // which has no drop-down arrow.
            if (CallHistory.Count > 0)
            {
                foreach (ContactNumberDetails number in CallHistory)
                {
                    PhoneNumberComboBox.Items.Add(number.ToString());
                }
            }
            else
            {
                PhoneNumberComboBox.DropDownStyle = ComboBoxStyle.Simple;
            }
            PhoneNumberComboBox.Focus();
            PhoneNumberComboBox.Text = phoneNumber;
            // Select(0, 0) leaves the caret at the start with nothing highlighted.
            PhoneNumberComboBox.Select(0, 0);            
        }

        private void PhoneNumberComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {

            if (PhoneNumberComboBox.SelectedIndex != -1)
            {
                contactSelection = PhoneNumberComboBox.SelectedIndex;                
                String number = CallHistory[contactSelection].phoneNumber;
                // The label shows the full tag only when the entry has a name or a type; an entry
                // with only a number clears the label.
                if (CallHistory[contactSelection].name != String.Empty || CallHistory[contactSelection].phoneNumberType != String.Empty)
                {
                    labelContactDetails.Text = CallHistory[contactSelection].tag;
                }
                else
                {
                    labelContactDetails.Text = String.Empty;
                }
                // Setting Text inside this handler would be overwritten by the item's display text
                // as the selection completes, so the change is posted to run afterwards. The box
                // then shows only the number, for example '100' instead of 'Ann 100 work'.
                PhoneNumberComboBox.BeginInvoke(new InvokeDelegate(ChangeComboBoxText), number);
            }
        }

        private void ChangeComboBoxText(String change)
        {
            PhoneNumberComboBox.Text = change;
            PhoneNumberComboBox.Select(0, 0);
        }

        public String PhoneType
        {
            get
            {
                return (contactSelection >= 0) ? CallHistory[contactSelection].phoneNumberType : String.Empty;
            }
        }

        public String ContactName
        {
            get
            {
                return (contactSelection >= 0) ? CallHistory[contactSelection].name : String.Empty;
            }
        }

        private void PhoneNumberComboBox_TextUpdate(object sender, EventArgs e)
        {
            labelContactDetails.Text = String.Empty;
            // Any keystroke drops the chosen entry, so PhoneType and ContactName return empty even
            // if the edit restores the same number.
            contactSelection = -1; //if only text is updated
        }

        private void EditNumberForm_Shown(object sender, EventArgs e)
        {
            // Repeats the caret reset once the form is visible, so the number is not highlighted
            // when the dialog appears.
            PhoneNumberComboBox.Select(0, 0);
        }
    }
    /// <summary>
    /// Holds one history entry. The tag is built once in the constructor from name, number and type
    /// joined by spaces, so ('Ann', '100', 'work') gives 'Ann 100 work'. That tag is both the combo
    /// item text and the label text, and changing a field afterwards does not update it.
    /// </summary>
    public class ContactNumberDetails
    {
        public String name;
        public String phoneNumber;
        public String phoneNumberType;
        public String tag;
        public ContactNumberDetails(String name, String number, String type)
        {
            this.name = name;
            this.phoneNumber = number;
            this.phoneNumberType = type;
            tag = name + " " + number + " " + type;
        }
        public override string ToString()
        {
            return tag;
        }
    }
}
