/*
 * A fixed-size dialog that shows a phone number in a text box so it can be edited before the call;
 * the caller reads PhoneNumber after ShowDialog returns OK. Its title and OK caption come from the
 * add-in's Connect resources in the given culture.
 */
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using RaltaRo;

namespace Calranex.ClickToCall.Addins.MicrosoftOffice
{
  /// <summary>Call with Edit: shows the selected number for editing before it is called.</summary>
  public class EditNumberForm : Form
  {
    private readonly TextBox textBoxNumber = new TextBox();

    public EditNumberForm(CultureInfo culture, string phoneNumber)
    {
      // The strings are looked up under the Connect base name in this assembly, so the dialog
      // shares its texts with the context menu items.
      ResourceManager resources = new ResourceManager("Calranex.ClickToCall.Addins.MicrosoftOffice.Connect", Assembly.GetExecutingAssembly());
      // The menu caption's trailing dots are stripped for use as the window title.
      Text = resources.GetString(ConnectResourceKey.CALL_WITH_EDIT_MENU_ITEM_WITH_DOTS, culture).TrimEnd('.');
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterScreen;
      MaximizeBox = MinimizeBox = false;
      ClientSize = new Size(280, 72);
      textBoxNumber.SetBounds(10, 10, 260, 20);
      textBoxNumber.Text = phoneNumber;
      Button buttonOK = new Button();
      buttonOK.Text = resources.GetString(ConnectResourceKey.CALL_MENU_ITEM, culture);
      buttonOK.DialogResult = DialogResult.OK;
      buttonOK.SetBounds(114, 40, 75, 24);
      Button buttonCancel = new Button();
      buttonCancel.Text = "Cancel";
      buttonCancel.DialogResult = DialogResult.Cancel;
      buttonCancel.SetBounds(195, 40, 75, 24);
      Controls.AddRange(new Control[] { textBoxNumber, buttonOK, buttonCancel });
      // With these set, Enter confirms and Escape cancels, returning OK or Cancel as the dialog
      // result.
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
    }

    public string PhoneNumber
    {
      // Trimmed, so spaces typed around the number are not passed on to the call.
      get { return textBoxNumber.Text.Trim(); }
    }
  }
}
