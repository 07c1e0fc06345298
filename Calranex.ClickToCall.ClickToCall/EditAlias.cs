/*
 * A small modal dialog that shows a phone's current alias in a text box and returns the edited,
 * trimmed text through Alias. All of its texts come from the PreferencesForm resources in the
 * culture that Locale currently holds.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Calranex.ClickToCall.Common.i18n;

namespace Calranex.ClickToCall.ClickToCall
{
    /// <summary>
    /// Asks for a new alias of a phone in the Preferences grid; its texts are the EditAlias.* keys
    /// of the Preferences resources.
    /// </summary>
    public class EditAlias : Form
    {
        private readonly TextBox textBoxAlias = new TextBox();

        public EditAlias(string existingAlias)
        {
            ResourceManager resources = new ResourceManager("Calranex.ClickToCall.ClickToCall.PreferencesForm", Assembly.GetExecutingAssembly());
            System.Globalization.CultureInfo culture = Locale.Instance.CurrentCulture;
            Text = resources.GetString(PreferencesResourceKeys.EDIT_ALIAS_TITLE, culture);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // CenterParent centres the dialog on the owner passed to ShowDialog.
            StartPosition = FormStartPosition.CenterParent;
            // The chained assignment sets all three properties to false.
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            ClientSize = new Size(280, 96);

            Label labelAlias = new Label();
            labelAlias.Text = resources.GetString(PreferencesResourceKeys.EDIT_ALIAS_ENTER_ALIAS, culture);
            labelAlias.SetBounds(10, 10, 260, 18);
            textBoxAlias.SetBounds(10, 30, 260, 20);
            textBoxAlias.Text = existingAlias;
            Button buttonOk = new Button();
            buttonOk.Text = resources.GetString(PreferencesResourceKeys.EDIT_ALIAS_OK, culture);
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.SetBounds(114, 62, 75, 24);
            Button buttonCancel = new Button();
            buttonCancel.Text = resources.GetString(PreferencesResourceKeys.EDIT_ALIAS_CANCEL, culture);
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(195, 62, 75, 24);
            Controls.AddRange(new Control[] { labelAlias, textBoxAlias, buttonOk, buttonCancel });
            // With these set, Enter accepts and Escape cancels, returning OK or Cancel as the
            // dialog result.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        public string Alias
        {
            // Trimmed, so an alias of only spaces comes back empty.
            get { return textBoxAlias.Text.Trim(); }
        }
    }
}
