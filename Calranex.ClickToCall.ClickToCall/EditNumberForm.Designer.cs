namespace Calranex.ClickToCall.ClickToCall
{
    partial class EditNumberForm
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager componentResources = new System.ComponentModel.ComponentResourceManager(typeof(EditNumberForm));
            this.PhoneNumberComboBox = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelContactDetails = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // PhoneNumberComboBox
            // 
            this.PhoneNumberComboBox.FormattingEnabled = true;
            this.PhoneNumberComboBox.Location = new System.Drawing.Point(12, 32);
            this.PhoneNumberComboBox.Name = "PhoneNumberComboBox";
            this.PhoneNumberComboBox.Size = new System.Drawing.Size(295, 21);
            this.PhoneNumberComboBox.TabIndex = 0;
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
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(160, 75);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(72, 22);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // labelContactDetails
            // 
            this.labelContactDetails.AutoSize = true;
            this.labelContactDetails.Location = new System.Drawing.Point(9, 9);
            this.labelContactDetails.Name = "labelContactDetails";
            this.labelContactDetails.Size = new System.Drawing.Size(96, 13);
            this.labelContactDetails.TabIndex = 3;
            this.labelContactDetails.Text = "Clipboard Contents";
            // 
            // EditNumberForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(317, 107);
            this.Controls.Add(this.labelContactDetails);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.PhoneNumberComboBox);
            this.Icon = ((System.Drawing.Icon)(componentResources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditNumberForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Edit Phone Number";
            this.Shown += new System.EventHandler(this.EditNumberForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox PhoneNumberComboBox;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelContactDetails;
    }
}
