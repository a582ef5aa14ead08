/*
 * Collects an email address and a CD key split across four boxes, then passes both with the
 * application's product version to Validator.ValidationManager.Validate when Validate is clicked.
 * On success it shows a completion message and closes the form. An UnauthorizedAccessException
 * shows a registration-failed message, and any other exception shows its own message. The
 * constructor runs InitializeComponent, which builds the controls and wires their events to these
 * handlers.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Resources = PrinoTia.ExpressBudget.Properties.Resources;
using System.Diagnostics;

namespace PrinoTia.ExpressBudget
{
  public class RegistrationForm : DevExpress.XtraEditors.XtraForm
  {
    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.LabelControl labelControl1;
    private DevExpress.XtraEditors.TextEdit emailTextEdit;
    private DevExpress.XtraEditors.SimpleButton validateButton;
    private DevExpress.XtraEditors.TextEdit key1TextEdit;
    private DevExpress.XtraEditors.LabelControl labelControl2;
    private LabelControl purchaseLabel;
    private LabelControl labelControl3;
    private TextEdit key2TextEdit;
    private TextEdit key3TextEdit;
    private TextEdit key4TextEdit;
    #region Constructor

    public RegistrationForm()
    {
      InitializeComponent();      
    }
    #endregion

    #region Code
    private void validateButton_Click(System.Object sender,
      System.EventArgs e)
    {
      if (String.IsNullOrEmpty(emailTextEdit.Text))
      {
        XtraMessageBox.Show("Your email address is required.");
        return;
      }

      // Only the first key box is required. Empty later boxes just make the joined key shorter.
      if (String.IsNullOrEmpty(key1TextEdit.Text))
      {
        XtraMessageBox.Show("Your CD Key is required.");
        return;
      }

      // The finally block puts the default cursor back on every path, including failures.
      this.Cursor = Cursors.WaitCursor;
      try
      {
        Validator.ValidationManager.Validate(
          emailTextEdit.Text,
          this.GetCDKey(),
          Application.ProductVersion);
        // Environment.NewLine fills the resource's placeholder. The form closes only after this
        // box is dismissed.
        XtraMessageBox.Show(String.Format(
          Resources.MessageRegistrationComplete,
          Environment.NewLine), Resources.CaptionRegistrationComplete);
        this.Close();
      }
      catch (UnauthorizedAccessException)
      {
        XtraMessageBox.Show(String.Format(
          Resources.MessageRegistrationFailed,
          Environment.NewLine), Resources.CaptionRegistrationFailed);
      }
      catch (Exception ex)
      {
        XtraMessageBox.Show(ex.Message);        
      }
      finally
      {
        this.Cursor = Cursors.Default;
      }
    }

    private string GetCDKey()
    {
      // The parts are joined with no separator. Each box is capped at five characters by
      // MaxLength, so "ABCDE", "FGHIJ", "KLMNO" and "PQRST" become one 20-character key.
      return key1TextEdit.Text + key2TextEdit.Text
        + key3TextEdit.Text + key4TextEdit.Text;
    }

#endregion

    private void purchaseLabel_Click(object sender, EventArgs e)
    {
      Process.Start("http://shop.example/Registration/Register.aspx");
    }

    private void CDKeyEdit_KeyUp(object sender, KeyEventArgs e)
    {
    }
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only when it exists.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.emailTextEdit = new DevExpress.XtraEditors.TextEdit();
            this.validateButton = new DevExpress.XtraEditors.SimpleButton();
            this.key1TextEdit = new DevExpress.XtraEditors.TextEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.purchaseLabel = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.key2TextEdit = new DevExpress.XtraEditors.TextEdit();
            this.key3TextEdit = new DevExpress.XtraEditors.TextEdit();
            this.key4TextEdit = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.emailTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.key1TextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.key2TextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.key3TextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.key4TextEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(18, 12);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(70, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Email Address:";
            // 
            // emailTextEdit
            // 
            this.emailTextEdit.Location = new System.Drawing.Point(94, 9);
            this.emailTextEdit.Name = "emailTextEdit";
            this.emailTextEdit.Size = new System.Drawing.Size(210, 20);
            this.emailTextEdit.TabIndex = 1;
            // 
            // validateButton
            // 
            this.validateButton.Location = new System.Drawing.Point(229, 61);
            this.validateButton.Name = "validateButton";
            this.validateButton.Size = new System.Drawing.Size(75, 23);
            this.validateButton.TabIndex = 6;
            this.validateButton.Text = "Validate";
            this.validateButton.Click += new System.EventHandler(this.validateButton_Click);
            // 
            // key1TextEdit
            // 
            this.key1TextEdit.EditValue = "";
            this.key1TextEdit.Location = new System.Drawing.Point(94, 35);
            this.key1TextEdit.Name = "key1TextEdit";
            this.key1TextEdit.Properties.MaxLength = 5;
            this.key1TextEdit.Size = new System.Drawing.Size(48, 20);
            this.key1TextEdit.TabIndex = 2;
            this.key1TextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CDKeyEdit_KeyUp);
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(18, 38);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(39, 13);
            this.labelControl2.TabIndex = 3;
            this.labelControl2.Text = "CD Key:";
            // 
            // purchaseLabel
            // 
            this.purchaseLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Underline);
            this.purchaseLabel.Appearance.ForeColor = System.Drawing.Color.Blue;
            this.purchaseLabel.Appearance.Options.UseFont = true;
            this.purchaseLabel.Appearance.Options.UseForeColor = true;
            this.purchaseLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.purchaseLabel.Location = new System.Drawing.Point(52, 90);
            this.purchaseLabel.Name = "purchaseLabel";
            this.purchaseLabel.Size = new System.Drawing.Size(218, 13);
            this.purchaseLabel.TabIndex = 7;
            this.purchaseLabel.Text = "Click here to purchase if you haven\'t already.";
            this.purchaseLabel.Click += new System.EventHandler(this.purchaseLabel_Click);
            // 
            // labelControl3
            // 
            this.labelControl3.Location = new System.Drawing.Point(18, 66);
            this.labelControl3.Name = "labelControl3";
            this.labelControl3.Size = new System.Drawing.Size(202, 13);
            this.labelControl3.TabIndex = 5;
            this.labelControl3.Text = "NOTE: Validating requires internet access.";
            // 
            // key2TextEdit
            // 
            this.key2TextEdit.EditValue = "";
            this.key2TextEdit.Location = new System.Drawing.Point(148, 35);
            this.key2TextEdit.Name = "key2TextEdit";
            this.key2TextEdit.Properties.MaxLength = 5;
            this.key2TextEdit.Size = new System.Drawing.Size(48, 20);
            this.key2TextEdit.TabIndex = 3;
            this.key2TextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CDKeyEdit_KeyUp);
            // 
            // key3TextEdit
            // 
            this.key3TextEdit.EditValue = "";
            this.key3TextEdit.Location = new System.Drawing.Point(202, 35);
            this.key3TextEdit.Name = "key3TextEdit";
            this.key3TextEdit.Properties.MaxLength = 5;
            this.key3TextEdit.Size = new System.Drawing.Size(48, 20);
            this.key3TextEdit.TabIndex = 4;
            this.key3TextEdit.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CDKeyEdit_KeyUp);
            // 
            // key4TextEdit
            // 
            this.key4TextEdit.EditValue = "";
            this.key4TextEdit.Location = new System.Drawing.Point(256, 35);
            this.key4TextEdit.Name = "key4TextEdit";
            this.key4TextEdit.Properties.MaxLength = 5;
            this.key4TextEdit.Size = new System.Drawing.Size(48, 20);
            this.key4TextEdit.TabIndex = 5;
            // 
            // RegistrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 114);
            this.Controls.Add(this.key4TextEdit);
            this.Controls.Add(this.key3TextEdit);
            this.Controls.Add(this.key2TextEdit);
            this.Controls.Add(this.labelControl3);
            this.Controls.Add(this.purchaseLabel);
            this.Controls.Add(this.key1TextEdit);
            this.Controls.Add(this.labelControl2);
            this.Controls.Add(this.validateButton);
            this.Controls.Add(this.emailTextEdit);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "RegistrationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Enter Registration Information";
            ((System.ComponentModel.ISupportInitialize)(this.emailTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.key1TextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.key2TextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.key3TextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.key4TextEdit.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
