using System;
using System.Resources;
using System.Reflection;
using MelroRa;

namespace Calranex.ClickToCall.Addins.Contacts
{
  partial class EditNumberForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    static System.Resources.ResourceManager locresources =
     new System.Resources.ResourceManager(
       "Calranex.ClickToCall.Addins.Contacts.EditNumberForm", Assembly.GetExecutingAssembly());

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditNumberForm));
      this.label1 = new System.Windows.Forms.Label();
      this.PhoneNumberComboBox = new System.Windows.Forms.ComboBox();
      this.buttonOK = new System.Windows.Forms.Button();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.labelContactDetails = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(17, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(0, 13);
      this.label1.TabIndex = 0;
      // 
      // PhoneNumberComboBox
      // 
      this.PhoneNumberComboBox.DisplayMember = "name";
      this.PhoneNumberComboBox.FormattingEnabled = true;
      this.PhoneNumberComboBox.Location = new System.Drawing.Point(12, 32);
      this.PhoneNumberComboBox.Name = "PhoneNumberComboBox";
      this.PhoneNumberComboBox.Size = new System.Drawing.Size(295, 21);
      this.PhoneNumberComboBox.TabIndex = 1;
      this.PhoneNumberComboBox.MaxLength = 32;
      this.PhoneNumberComboBox.SelectionChangeCommitted += new System.EventHandler(this.PhoneNumberComboBox_SelectionChangeCommitted);
      this.PhoneNumberComboBox.TextUpdate += new System.EventHandler(this.PhoneNumberComboBox_TextUpdate);
      // 
      // buttonOK
      // 
      this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.buttonOK.Location = new System.Drawing.Point(82, 75);
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.Size = new System.Drawing.Size(72, 22);
      this.buttonOK.TabIndex = 2;
      this.buttonOK.Text = locresources.GetString(EditNumberFormResourceKey.OK_BUTTON, currentCulture);
      this.buttonOK.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.buttonCancel.Location = new System.Drawing.Point(160, 75);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(72, 22);
      this.buttonCancel.TabIndex = 3;
      this.buttonCancel.Text = locresources.GetString(EditNumberFormResourceKey.CANCEL_BUTTON, currentCulture);
      this.buttonCancel.UseVisualStyleBackColor = true;
      // 
      // labelContactDetails
      // 
      this.labelContactDetails.AutoSize = true;
      this.labelContactDetails.Location = new System.Drawing.Point(9, 9);
      this.labelContactDetails.Name = "labelContactDetails";
      this.labelContactDetails.Size = new System.Drawing.Size(79, 13);
      this.labelContactDetails.TabIndex = 4;
      this.labelContactDetails.Text = locresources.GetString(EditNumberFormResourceKey.CONTACT_DETAILS, currentCulture);
      // 
      // EditNumberForm
      // 
      this.AcceptButton = this.buttonOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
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
      this.Text = locresources.GetString(EditNumberFormResourceKey.EDIT_PHONE_NUMBER, currentCulture);
      this.TopMost = true;
      this.Load += new System.EventHandler(this.EditNumberForm_Load);
      this.Shown += new System.EventHandler(this.EditNumberForm_Shown);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox PhoneNumberComboBox;
    private System.Windows.Forms.Button buttonOK;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.Label labelContactDetails;
  }
}

namespace MelroRa
{
  internal class EditNumberFormResourceKey
  {
    public static string root = "EditNumberForm";
    public static string EDIT_PHONE_NUMBER = root + ".EDIT_PHONE_NUMBER";
    public static string OK_BUTTON = root + ".OK_BUTTON";
    public static string CANCEL_BUTTON = root + ".CANCEL_BUTTON";
    public static string CONTACT_DETAILS = root + ".CONTACT_DETAILS";
  }
}
