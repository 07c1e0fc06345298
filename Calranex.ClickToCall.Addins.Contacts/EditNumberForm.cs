using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

namespace Calranex.ClickToCall.Addins.Contacts
{
  /// <summary>
  /// Edit number form class 
  /// </summary>
  public partial class EditNumberForm : Form
  {
    private List<ContactNumberDetails> ContactPhoneList;
    private CultureInfo currentCulture = new CultureInfo(1033);
    /// <summary>
    /// -1 means no list entry is chosen, so PhoneType and ContactName return empty strings.
    /// </summary>
    private int contactSelection = -1;

    /// <summary>
    /// Constructor - initializes the component, and displays the preloaded numbers in the combo box
    /// </summary>
    /// <param name="clickToCallCulture">Culture used for the localized texts</param>
    /// <param name="contactPhoneList">Phone numbers of the contacts</param>
    public EditNumberForm(CultureInfo clickToCallCulture, List<ContactNumberDetails> contactPhoneList)
    {
      // Must come before InitializeComponent, which reads currentCulture to look up the localized
      // texts.
      currentCulture = clickToCallCulture;
      this.ContactPhoneList = contactPhoneList;
      InitializeComponent();

      //If there's contact information - display it 
      if (ContactPhoneList.Count > 0)
      {
        foreach (ContactNumberDetails phone in ContactPhoneList)
        {
          // Items keep the list's order, so SelectedIndex indexes ContactPhoneList directly.
          this.PhoneNumberComboBox.Items.Add(phone.ToString());
        }
        string phonenumber = ContactPhoneList[0].phoneNumber;
        this.labelContactDetails.Text = ContactPhoneList[0].tag;
        // Prefills the first number, which stays the chosen entry until the user edits it.
        ChangeComboBoxText(phonenumber);
        contactSelection = 0;
      }
      else
      {
        this.labelContactDetails.Text = "";
        // With no numbers there is nothing to drop down, so the user can only type one.
        this.PhoneNumberComboBox.DropDownStyle = ComboBoxStyle.Simple;
      }
    }

    /// <summary>
    /// Phone number combobox changed - populate the text field with the selected number and
    /// populate the contact detail label with the selected contact's data
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void PhoneNumberComboBox_SelectionChangeCommitted(object sender, EventArgs e)
    {
      if (this.PhoneNumberComboBox.SelectedIndex != -1)
      {
        contactSelection = this.PhoneNumberComboBox.SelectedIndex;
        string chosenNumber = ContactPhoneList[contactSelection].phoneNumber;
        this.labelContactDetails.Text = ContactPhoneList[contactSelection].tag;

        //Change this in a delegate because the text update event is activated if the number is changed
        this.PhoneNumberComboBox.BeginInvoke(new InvokeDelegate(ChangeComboBoxText), new object[] { chosenNumber });
      }
    }

    public delegate void InvokeDelegate(string change);
    private void ChangeComboBoxText(string change)
    {
      this.PhoneNumberComboBox.Text = change;
      // Clears the text highlight so the next keystroke does not replace the whole number.
      this.PhoneNumberComboBox.Select(0, 0);
    }

    /// <summary>
    /// Getter for phone number 
    /// </summary>
    public string PhoneNumber
    {
      get { return PhoneNumberComboBox.Text; }
    }

    /// <summary>
    /// Getter for the Chosen Contact's PhoneType
    /// </summary>
    public string PhoneType
    {
      get { return contactSelection >= 0 ? ContactPhoneList[contactSelection].phoneNumberType : ""; }
    }

    /// <summary>
    /// Getter for the Chosen Contact's name
    /// </summary>
    public string ContactName
    {
      get { return contactSelection >= 0 ? ContactPhoneList[contactSelection].name : ""; }
    }

    private void PhoneNumberComboBox_TextUpdate(object sender, EventArgs e)
    {
      // Any typed edit drops the link to the chosen entry.
      this.labelContactDetails.Text = "";
      this.contactSelection = -1;
    }

    private void EditNumberForm_Shown(object sender, EventArgs e)
    {
      PhoneNumberComboBox.Select(0, 0);
    }

    private void EditNumberForm_Load(object sender, EventArgs e)
    {
      
    }
  }
}
