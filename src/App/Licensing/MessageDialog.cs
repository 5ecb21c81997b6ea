using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Licensing
{
    /// <summary>
    /// Notice with a title, a message and an OK button. Show() is not modal, so the caller goes on
    /// at once; LicenseClient shows it when a licence is refused.
    /// </summary>
    internal class MessageDialog : Form
    {
        internal MessageDialog(string title, string text)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.FlowDirection = FlowDirection.TopDown;
            panel.AutoSize = true;
            panel.Padding = new Padding(12);

            Label label = new Label();
            label.AutoSize = true;
            label.MaximumSize = new Size(420, 0);
            label.Text = text;

            Button btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.Anchor = AnchorStyles.Right;
            btnOk.Click += new EventHandler(btnOk_Click);

            panel.Controls.Add(label);
            panel.Controls.Add(btnOk);

            this.Controls.Add(panel);
            this.AcceptButton = btnOk;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = title;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
