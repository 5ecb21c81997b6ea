/*
 * Shows a license activation dialog for one LicenseRecord. On load it fills the product name,
 * recipient email, vendor code and module name into the caption, the instructions and a mailto
 * link, and shows the record's status. Activate trims the entered key into the record and hands
 * the record to a BackgroundWorker, which calls LicenseClient.ActivateMachine off the UI thread
 * while a one-second timer alternates the status text. On completion the returned record replaces
 * the held one, the status is redrawn, problems are shown in message boxes, and the buttons
 * disabled during the call are enabled again.
 */
using Licensing2;
using ChartModes;
using App.Licensing;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Net;

namespace LicenseActivation {
   internal class ActivationForm : System.Windows.Forms.Form {
      /// <summary>
      /// Replaced by the record returned from each completed activation, so later status reads see
      /// the activation result.
      /// </summary>
      private LicenseRecord licenseRecord;
      private LicenseClient licenseClient;
      private string extraInfo;
      private Type targetType;
      private Button btnActivate;
      private Button btnCancel;
      private Button btnSend;
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      /// <summary>
      /// Built in OnLoad; the Send Request button opens it with the default mail handler.
      /// </summary>
      private string mailtoLink;
      private TextBox keyText;
      private Label label1;
      private Button btnWebSite;
      private TextBox licenseStatus;
      private Label label2;
      protected BackgroundWorker ActivationWorker;
      protected Timer ActivationTimer;
      private System.Windows.Forms.RichTextBox richTextBox1;

      /// <summary>
      /// Both arguments are stored before the controls exist; licenseObj must not be null because
      /// OnLoad and the handlers read from it.
      /// </summary>
      internal ActivationForm (LicenseClient parent, LicenseRecord licenseObj) {
         licenseClient = parent;
         licenseRecord = licenseObj;


         InitializeComponent();
      }

      private void btnActivate_Click (object sender, System.EventArgs e) {
         ActivateLicense ( keyText.Text );
      }

      private void btnSend_Click (object sender, EventArgs e) {
         System.Diagnostics.Process.Start ( mailtoLink );
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose ( bool disposing ) {
         if ( disposing ) {
            if ( components != null ) {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent() {
         this.components = new System.ComponentModel.Container();
         this.richTextBox1 = new System.Windows.Forms.RichTextBox();
         this.btnSend = new System.Windows.Forms.Button();
         this.btnActivate = new System.Windows.Forms.Button();
         this.btnCancel = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.keyText = new System.Windows.Forms.TextBox();
         this.btnWebSite = new System.Windows.Forms.Button();
         this.licenseStatus = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.ActivationWorker = new System.ComponentModel.BackgroundWorker();
         this.ActivationTimer = new System.Windows.Forms.Timer(this.components);
         this.SuspendLayout();
         // 
         // msgLabel
         // 
         this.richTextBox1.BackColor = System.Drawing.SystemColors.Control;
         this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.richTextBox1.Location = new System.Drawing.Point(12, 12);
         this.richTextBox1.Name = "msgLabel";
         this.richTextBox1.ReadOnly = true;
         this.richTextBox1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
         this.richTextBox1.Size = new System.Drawing.Size(505, 119);
         this.richTextBox1.TabIndex = 0;
         this.richTextBox1.Text = "To activate {0}, enter the license key you received on purchasing the product and" +
    " click the Activate button.\n\nIf you dont have a license key you can request one" +
    " by sending a request.\nIn your request please copy & Paste the information bello" +
    "w:\nTo: {1}\nVendor Code: {2}\nModule Name: {3}";
         // 
         // btnSend
         // 
         this.btnSend.Location = new System.Drawing.Point(13, 236);
         this.btnSend.Name = "btnSend";
         this.btnSend.Size = new System.Drawing.Size(101, 23);
         this.btnSend.TabIndex = 5;
         this.btnSend.Text = "&Send Request";
         this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
         // 
         // btnActivate
         // 
         this.btnActivate.Location = new System.Drawing.Point(441, 151);
         this.btnActivate.Name = "btnActivate";
         this.btnActivate.Size = new System.Drawing.Size(72, 23);
         this.btnActivate.TabIndex = 3;
         this.btnActivate.Text = "&Activate";
         this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
         // 
         // btnCancel
         // 
         this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.btnCancel.Location = new System.Drawing.Point(417, 236);
         this.btnCancel.Name = "btnCancel";
         this.btnCancel.Size = new System.Drawing.Size(101, 23);
         this.btnCancel.TabIndex = 4;
         this.btnCancel.Text = "&Close";
         this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
         // 
         // label1
         // 
         this.label1.AutoSize = true;
         this.label1.Location = new System.Drawing.Point(12, 156);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(68, 13);
         this.label1.TabIndex = 1;
         this.label1.Text = "&License Key:";
         // 
         // keyText
         // 
         this.keyText.Location = new System.Drawing.Point(105, 153);
         this.keyText.Name = "keyText";
         this.keyText.Size = new System.Drawing.Size(333, 20);
         this.keyText.TabIndex = 2;
         // 
         // btnWebSite
         // 
         this.btnWebSite.Location = new System.Drawing.Point(120, 236);
         this.btnWebSite.Name = "btnWebSite";
         this.btnWebSite.Size = new System.Drawing.Size(101, 23);
         this.btnWebSite.TabIndex = 6;
         this.btnWebSite.Text = "&Visit Web Site";
         this.btnWebSite.Click += new System.EventHandler(this.btnWebSite_Click);
         // 
         // licenseStatus
         // 
         this.licenseStatus.BackColor = System.Drawing.SystemColors.Control;
         this.licenseStatus.Location = new System.Drawing.Point(105, 186);
         this.licenseStatus.Name = "licenseStatus";
         this.licenseStatus.ReadOnly = true;
         this.licenseStatus.Size = new System.Drawing.Size(333, 20);
         this.licenseStatus.TabIndex = 8;
         // 
         // label2
         // 
         this.label2.AutoSize = true;
         this.label2.Location = new System.Drawing.Point(12, 189);
         this.label2.Name = "label2";
         this.label2.Size = new System.Drawing.Size(87, 13);
         this.label2.TabIndex = 7;
         this.label2.Text = "Activation Status";
         // 
         // ActivationWorker
         // 
         this.ActivationWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.authenticationWorker_DoWork);
         this.ActivationWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.authenticationWorker_RunWorkerCompleted);
         // 
         // ActivationTimer
         // 
         this.ActivationTimer.Interval = 1000;
         this.ActivationTimer.Tick += new System.EventHandler(this.authenticationStatusTimer_Tick);
         // 
         // LicenseKeyForm
         // 
         this.AcceptButton = this.btnActivate;
         this.CancelButton = this.btnCancel;
         this.ClientSize = new System.Drawing.Size(528, 272);
         this.Controls.Add(this.licenseStatus);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.btnWebSite);
         this.Controls.Add(this.keyText);
         this.Controls.Add(this.label1);
         this.Controls.Add(this.btnCancel);
         this.Controls.Add(this.btnActivate);
         this.Controls.Add(this.btnSend);
         this.Controls.Add(this.richTextBox1);
         this.Name = "LicenseKeyForm";
         this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
         this.Text = "{0} Activate";
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion


      /// <summary>
      /// Forwards straight to the key box, so a long key can be typed over several lines; the key
      /// is trimmed before activation.
      /// </summary>
      internal bool Multiline {
         get {
            return keyText.Multiline;
         }
         set {
            keyText.Multiline = value;
         }
      }

      internal string ExtraInfo {
         get {
            return extraInfo;
         }
         set {
            extraInfo = value;
         }
      }

      internal Type TargetType {
         get {
            return targetType;
         }
         set {
            targetType = value;
         }
      }

      /// <summary>
      /// The caption and instruction text hold format placeholders from the designer, so this
      /// formatting has to run after InitializeComponent; a caption of "{0} Activate" becomes the
      /// product name followed by " Activate".
      /// </summary>
      protected override void OnLoad ( EventArgs e ) {
         base.OnLoad( e );

         // replace the product name
         this.Text = String.Format( this.Text , licenseRecord.ProductName);
         richTextBox1.Text = String.Format( richTextBox1.Text , 
            licenseRecord.ProductName,
            licenseRecord.RecipientEmail,
            licenseRecord.VendorCode,
            licenseRecord.ModuleName);

         // setup the mailto href
         string mailto = "mailto:{0}?subject=License code request&body=Vendor Code: {1} Module Name: {2}%0d";

         // The recipient becomes the mailto address, and the vendor code and module name go into
         // the body, which ends with an encoded carriage return (%0d).
         this.mailtoLink = String.Format( mailto,
            licenseRecord.RecipientEmail, 
            licenseRecord.VendorCode,
            licenseRecord.ModuleName);

         SetLicenseStatus ();
      }

      /// <summary>
      /// Maps the status to fixed text. An invalid key is split on the exact StatusMessage
      /// "MaxAuthenticationsExceeded", NotYetActivated shows the record's own message, and any
      /// status not listed leaves the box unchanged.
      /// </summary>
      private void SetLicenseStatus () {
         if( licenseRecord.Status == LicenseStatus.Valid ) {
            licenseStatus.Text = "Licensed!";
         } else if ( licenseRecord.Status == LicenseStatus.Expired) {
            licenseStatus.Text = "License Expired!";
         } else if( licenseRecord.Status == LicenseStatus.InTrial) {
            licenseStatus.Text = "Trial";
         } else if ( licenseRecord.Status == LicenseStatus.InTrialExpired ) {
            licenseStatus.Text = "Trial Expired";
         } else if ( licenseRecord.Status == LicenseStatus.InvalidLicenseKey) {
            if ( licenseRecord.StatusMessage == "MaxAuthenticationsExceeded" ) {
               licenseStatus.Text = "Max Activation Exceed";
            } else {
               licenseStatus.Text = "Invalid License Key";
            }
         } else if ( licenseRecord.Status == LicenseStatus.NotYetActivated) {
            licenseStatus.Text = licenseRecord.StatusMessage;
         } else if ( licenseRecord.Status == LicenseStatus.Unknown) {
            licenseStatus.Text = "Unknown";
         }

      }

      private void btnWebSite_Click ( object sender,EventArgs e ) {
         string href = licenseRecord.WebsiteUrl;
         if ( !href.StartsWith ( "http" ) ) {
            href = "http://" + href;
         }

         System.Diagnostics.Process.Start( href );
      }

      /// <summary>
      /// Null or empty keys are ignored. All four buttons are disabled before the worker starts, so
      /// RunWorkerAsync cannot be called again while the worker is busy; only the completion
      /// handler enables them again. Refresh repaints the status text immediately.
      /// </summary>
      protected virtual void ActivateLicense ( string key ) {
         if ( key != null && key.Length > 0 ) {
            licenseStatus.Text = "Authenticating";
            this.Refresh();

            this.Cursor = Cursors.WaitCursor;

            btnActivate.Enabled = false;
            btnSend.Enabled = false;
            btnWebSite.Enabled = false;
            btnCancel.Enabled = false;

            // start the working display
            this.ActivationTimer.Start();

            // start the worker to do the authentication
            licenseRecord.LicenseKey = key.Trim();
            this.ActivationWorker.RunWorkerAsync( licenseRecord);
         }
      }

      /// <summary>
      /// Runs on the UI thread every 1000 ms while activation is in progress. It toggles between
      /// "Authenticating" and "Please Wait..." and sets the wait cursor again.
      /// </summary>
      private void authenticationStatusTimer_Tick ( object sender,EventArgs e ) {
         this.Cursor = Cursors.WaitCursor;

         if ( licenseStatus.Text == "Authenticating" ) {
            licenseStatus.Text = "Please Wait...";
         } else {
            licenseStatus.Text = "Authenticating";
         }

         this.Refresh();
         this.Cursor = Cursors.WaitCursor;
      }

      /// <summary>
      /// Refuses any close while the worker is busy, so the completion handler never runs against a
      /// closed form.
      /// </summary>
      protected override void OnClosing ( System.ComponentModel.CancelEventArgs e ) {
         base.OnClosing(e);

         if ( this.ActivationWorker.IsBusy ) {
            e.Cancel = true;
         }
      }

      /// <summary>
      /// Runs on a worker thread. Every exception is caught and returned as the result, so the
      /// completion handler sees a LicenseRecord, an Exception or null, and never needs e.Error.
      /// </summary>
      private void authenticationWorker_DoWork ( object sender,System.ComponentModel.DoWorkEventArgs e ) {
         LicenseRecord license = e.Argument as LicenseRecord;

         try {
            license = licenseClient.ActivateMachine(license);
            e.Result = license;
         } catch ( Exception ex ) {
            e.Result = ex;
         }
      }

      /// <summary>
      /// Runs back on the UI thread. A null result, such as ActivateMachine returning null, falls
      /// to the last branch and is reported as an invalid key.
      /// </summary>
      private void authenticationWorker_RunWorkerCompleted ( object sender,System.ComponentModel.RunWorkerCompletedEventArgs e ) {
         // stop the working display
         this.ActivationTimer.Stop();
         this.Cursor = Cursors.Default;

         if ( e.Result is LicenseRecord ) {
            LicenseRecord license = e.Result as LicenseRecord;
            this.licenseRecord = license;
            this.SetLicenseStatus();

            if ( licenseRecord.Status == LicenseStatus.InvalidLicenseKey && licenseRecord.StatusMessage == "MaxAuthenticationsExceeded") {
               string msg = "The number of activation allowed for this license key has been exceeded.   " ;
               MessageBox.Show ( msg, "Authentication Error" , MessageBoxButtons.OK , MessageBoxIcon.Hand  );
            } else if ( licenseRecord.Status == LicenseStatus.InvalidLicenseKey ) {
               string msg = String.Format( "The key ({0}) is not a valid license key for this product." , this.keyText.Text );
               MessageBox.Show ( msg, "Invalid License Key" , MessageBoxButtons.OK , MessageBoxIcon.Hand  );
            } else if ( licenseRecord.Status == LicenseStatus.Valid ) {
               // call the activation success handler if there is one
               if ( licenseRecord.ActivationCallback != null ) {
                  // The callback gets a null sender and null arguments; the key box is cleared
                  // only after a successful activation.
                  licenseRecord.ActivationCallback(null,null);
               }
               keyText.Text = null;
            }

         } else if ( e.Result is Exception) {
            // if there was an error, display it to the user to give them a chance to fix
            Exception ex = e.Result as Exception;
            string msg;
            // A WebException is treated as a connection failure and asks the user to fix network
            // settings and retry; any other exception gets a generic message. Both messages
            // include ex.Message.
            if ( ex is WebException) {
               msg = String.Format( "Unable to connect to the License Authentication Server via the internet to authenticate your license on this computer. Please fix your internet or firewall settings and then click the \"Activate\" button to try again.\n\nError: {0}" , ex.Message );
            }else {
               msg = String.Format( "An unexpected error occurred while authenticating your license key.\n\nError: {0}" , ex.Message );
            }
            string title = "Authentication Error";
            MessageBox.Show ( msg, title , MessageBoxButtons.OK , MessageBoxIcon.Hand  );
         } else {
            // if it failed, show an error
            string msg = String.Format( "The key ({0}) is not a valid license key for this product." , this.keyText.Text);
            string title = "Invalid License Key";
            MessageBox.Show ( msg, title , MessageBoxButtons.OK , MessageBoxIcon.Hand  );
         }

         // enable buttons
         btnActivate.Enabled = true;
         btnSend.Enabled = true;
         btnWebSite.Enabled = true;
         btnCancel.Enabled = true;
      }

      private void btnCancel_Click ( object sender,EventArgs e) {
         this.Close();
      }
   }
}
