/*
 * Shows an HTML report in a dialog built from a template file. GetHTMLText reads the whole
 * template and passes it to ProcessText, which replaces each <%...%> marker with a value from a
 * dictionary. The constructor loads the resulting text into a WebBrowser and then fits the browser
 * to the space above the Close button.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace NinjaTrader.Indicator
{
    public class HTMLReport : Form
    {
        #region Fields
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Panel panel2;
        private Button button1;
        private WebBrowser webBrowser1;
        #endregion

        #region Constructor
        public HTMLReport(Dictionary<string, string> vars, string templaFileName)
        {
            InitializeComponent();
            webBrowser1.DocumentText = GetHTMLText(vars, templaFileName);
            // Called once with null arguments to apply the layout before the form is shown,
            // because the designer sizes of panel1 and webBrowser1 do not fit the docked layout.
            Form1_SizeChanged(null, null);
        }

        public static string GetHTMLText(Dictionary<string, string> vars, string templaFileName)
        {
            System.IO.StreamReader sr = new System.IO.StreamReader(templaFileName);
            string template = sr.ReadToEnd();
            sr.Close();
            string text = ProcessText(template, vars);
            return text;
        }

        private static string ProcessText(string str, Dictionary<string, string> dict)
        {
            // Each pass rewrites the first marker. Its inner text must hold a name between two @
            // characters, or Substring throws. For example, "Risk <%<b>@r@</b>%>" with r=2 becomes
            // "Risk <b>2</b>", and a name missing from the dictionary removes the whole marker.
            while (str.IndexOf("<%") > 0)
            {
                int p = str.IndexOf("<%");
                int q = str.IndexOf("%>");
                string pre = str.Substring(0, p);
                string mid = str.Substring(p + 2, q - p - 2);
                string post = str.Substring(q + 2);
                p = mid.IndexOf("@");
                q = mid.IndexOf("@", p + 1);
                string pre_var = mid.Substring(0, p);
                string var = mid.Substring(p + 1, q - p - 1);
                string post_var = mid.Substring(q + 1);
                if (dict.ContainsKey(var))
                    mid = pre_var + dict[var] + post_var;
                else
                    mid = "";
                str = pre + mid + post;
            }
            return str.Replace("\n\r", "");
        }
        #endregion

        #region Events
        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            // The form has 7 pixels of padding, so with a client height of 478 and a 26-pixel
            // panel2 docked at the bottom, panel2.Top is 445 and both panel1 and the browser get a
            // height of 438.
            webBrowser1.Height = panel1.Height = panel2.Top - 7;
        }
        #endregion

        #region Designer
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            panel1 = new Panel();
            webBrowser1 = new WebBrowser();
            panel2 = new Panel();
            button1 = new Button();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // panel1
            panel1.Controls.Add(webBrowser1);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(7, 7);
            panel1.Name = "panel1";
            panel1.Size = new Size(710, 384);
            panel1.TabIndex = 0;
            // webBrowser1
            webBrowser1.Dock = DockStyle.Top;
            webBrowser1.IsWebBrowserContextMenuEnabled = false;
            webBrowser1.Location = new Point(0, 0);
            webBrowser1.Margin = new Padding(7);
            webBrowser1.MinimumSize = new Size(20, 20);
            webBrowser1.Name = "webBrowser1";
            webBrowser1.ScriptErrorsSuppressed = true;
            webBrowser1.Size = new Size(710, 419);
            webBrowser1.TabIndex = 2;
            webBrowser1.TabStop = false;
            webBrowser1.WebBrowserShortcutsEnabled = false;
            // panel2
            panel2.Controls.Add(button1);
            panel2.Dock = DockStyle.Bottom;
            panel2.Location = new Point(7, 445);
            panel2.Name = "panel2";
            panel2.Size = new Size(710, 26);
            panel2.TabIndex = 1;
            // button1
            button1.Location = new Point(635, 3);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 0;
            button1.Text = "&Close";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // HTMLReport
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(724, 478);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Name = "HTMLReport";
            Padding = new Padding(7);
            Text = "Position Size, Risk Reward Calculation";
            SizeChanged += new EventHandler(Form1_SizeChanged);
            panel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
