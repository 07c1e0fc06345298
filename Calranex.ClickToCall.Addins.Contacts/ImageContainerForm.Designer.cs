namespace Calranex.ClickToCall.Addins.Contacts
{
  partial class ImageContainerForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageContainerForm));
      this.pictureBoxClickToCall = new System.Windows.Forms.PictureBox();
      this.pictureBoxClickToCallMask = new System.Windows.Forms.PictureBox();
      this.pictureBoxHome = new System.Windows.Forms.PictureBox();
      this.pictureBoxHomeMask = new System.Windows.Forms.PictureBox();
      this.pictureBoxBusiness = new System.Windows.Forms.PictureBox();
      this.pictureBoxBusinessMask = new System.Windows.Forms.PictureBox();
      this.pictureBoxMobile = new System.Windows.Forms.PictureBox();
      this.pictureBoxMobileMask = new System.Windows.Forms.PictureBox();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClickToCall)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClickToCallMask)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHome)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHomeMask)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBusiness)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBusinessMask)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMobile)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMobileMask)).BeginInit();
      this.SuspendLayout();
      // 
      // pictureBoxClickToCall
      // 
      this.pictureBoxClickToCall.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxClickToCall.Image")));
      this.pictureBoxClickToCall.Location = new System.Drawing.Point(3, 1);
      this.pictureBoxClickToCall.Name = "pictureBoxClickToCall";
      this.pictureBoxClickToCall.Size = new System.Drawing.Size(19, 19);
      this.pictureBoxClickToCall.TabIndex = 0;
      this.pictureBoxClickToCall.TabStop = false;
      // 
      // pictureBoxClickToCallMask
      // 
      this.pictureBoxClickToCallMask.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxClickToCallMask.Image")));
      this.pictureBoxClickToCallMask.Location = new System.Drawing.Point(3, 26);
      this.pictureBoxClickToCallMask.Name = "pictureBoxClickToCallMask";
      this.pictureBoxClickToCallMask.Size = new System.Drawing.Size(18, 19);
      this.pictureBoxClickToCallMask.TabIndex = 1;
      this.pictureBoxClickToCallMask.TabStop = false;
      // 
      // pictureBoxHome
      // 
      this.pictureBoxHome.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHome.Image")));
      this.pictureBoxHome.Location = new System.Drawing.Point(27, 1);
      this.pictureBoxHome.Name = "pictureBoxHome";
      this.pictureBoxHome.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxHome.TabIndex = 2;
      this.pictureBoxHome.TabStop = false;
      // 
      // pictureBoxHomeMask
      // 
      this.pictureBoxHomeMask.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHomeMask.Image")));
      this.pictureBoxHomeMask.Location = new System.Drawing.Point(27, 25);
      this.pictureBoxHomeMask.Name = "pictureBoxHomeMask";
      this.pictureBoxHomeMask.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxHomeMask.TabIndex = 3;
      this.pictureBoxHomeMask.TabStop = false;
      // 
      // pictureBoxBusiness
      // 
      this.pictureBoxBusiness.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBusiness.Image")));
      this.pictureBoxBusiness.Location = new System.Drawing.Point(49, 1);
      this.pictureBoxBusiness.Name = "pictureBoxBusiness";
      this.pictureBoxBusiness.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxBusiness.TabIndex = 4;
      this.pictureBoxBusiness.TabStop = false;
      // 
      // pictureBoxBusinessMask
      // 
      this.pictureBoxBusinessMask.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBusinessMask.Image")));
      this.pictureBoxBusinessMask.Location = new System.Drawing.Point(49, 25);
      this.pictureBoxBusinessMask.Name = "pictureBoxBusinessMask";
      this.pictureBoxBusinessMask.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxBusinessMask.TabIndex = 5;
      this.pictureBoxBusinessMask.TabStop = false;
      // 
      // pictureBoxMobile
      // 
      this.pictureBoxMobile.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMobile.Image")));
      this.pictureBoxMobile.Location = new System.Drawing.Point(71, 1);
      this.pictureBoxMobile.Name = "pictureBoxMobile";
      this.pictureBoxMobile.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxMobile.TabIndex = 6;
      this.pictureBoxMobile.TabStop = false;
      // 
      // pictureBoxMobileMask
      // 
      this.pictureBoxMobileMask.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMobileMask.Image")));
      this.pictureBoxMobileMask.Location = new System.Drawing.Point(71, 25);
      this.pictureBoxMobileMask.Name = "pictureBoxMobileMask";
      this.pictureBoxMobileMask.Size = new System.Drawing.Size(16, 20);
      this.pictureBoxMobileMask.TabIndex = 7;
      this.pictureBoxMobileMask.TabStop = false;
      // 
      // ImageContainerForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.Add(this.pictureBoxMobileMask);
      this.Controls.Add(this.pictureBoxMobile);
      this.Controls.Add(this.pictureBoxBusinessMask);
      this.Controls.Add(this.pictureBoxBusiness);
      this.Controls.Add(this.pictureBoxHomeMask);
      this.Controls.Add(this.pictureBoxHome);
      this.Controls.Add(this.pictureBoxClickToCallMask);
      this.Controls.Add(this.pictureBoxClickToCall);
      this.Name = "ImageContainerForm";
      this.Text = "ImageContainerForm";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClickToCall)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClickToCallMask)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHome)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxHomeMask)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBusiness)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBusinessMask)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMobile)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMobileMask)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    public System.Windows.Forms.PictureBox pictureBoxClickToCall;
    public System.Windows.Forms.PictureBox pictureBoxClickToCallMask;
    public System.Windows.Forms.PictureBox pictureBoxHome;
    public System.Windows.Forms.PictureBox pictureBoxHomeMask;
    public System.Windows.Forms.PictureBox pictureBoxBusiness;
    public System.Windows.Forms.PictureBox pictureBoxBusinessMask;
    public System.Windows.Forms.PictureBox pictureBoxMobile;
    public System.Windows.Forms.PictureBox pictureBoxMobileMask;


  }
}
