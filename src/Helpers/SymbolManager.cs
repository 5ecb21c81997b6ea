/*
 * Edits a Stock View's visible and hidden symbol lists in a modal dialog. Each button changes the
 * private ArrayLists and name-keyed dictionaries together, then FillLists rebuilds both list boxes
 * in array order, so a list box index equals the array index. Only OnOKClicked writes to the
 * symbols themselves, setting each one's Hidden flag from the list it ended in. The caller reads
 * the four edited collections back through the properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Helpers
{
    /// <summary>
    /// The Stock View's Configure dialog: moves symbols between the visible and the hidden list
    /// and orders the visible tiles. It works on copies; the caller takes them over on OK.
    /// </summary>
    public class SymbolManager : Form
    {
        private ArrayList m_arrVisible;
        private ArrayList m_arrHidden;
        private Dictionary<string, Symbol> m_dictVisible;
        private Dictionary<string, Symbol> m_dictHidden;

        private ListBox m_lstVisible;
        private ListBox m_lstHidden;

        public SymbolManager(ArrayList arrVisible, ArrayList arrHidden, Dictionary<string, Symbol> dictVisible, Dictionary<string, Symbol> dictHidden)
        {
            // Clone is shallow: the lists are new, but the Symbol objects are the caller's own.
            // The Hidden flags set on OK therefore reach the caller even if it discards the
            // returned collections, while Cancel changes no symbol.
            m_arrVisible = (ArrayList)arrVisible.Clone();
            m_arrHidden = (ArrayList)arrHidden.Clone();
            m_dictVisible = new Dictionary<string, Symbol>();
            m_dictHidden = new Dictionary<string, Symbol>();
            CopyDictionary(ref dictVisible, ref m_dictVisible);
            CopyDictionary(ref dictHidden, ref m_dictHidden);

            InitializeComponent();
            FillLists();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ClientSize = new Size(400, 260);
            this.Text = "Configure";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            Label lblVisible = new Label();
            lblVisible.Text = "Visible";
            lblVisible.SetBounds(10, 8, 150, 16);
            Label lblHidden = new Label();
            lblHidden.Text = "Hidden";
            lblHidden.SetBounds(240, 8, 150, 16);

            m_lstVisible = new ListBox();
            m_lstVisible.SetBounds(10, 26, 150, 190);
            m_lstHidden = new ListBox();
            m_lstHidden.SetBounds(240, 26, 150, 190);

            Button btnHide = NewButton("Hide >", 170, 40);
            btnHide.Click += new EventHandler(OnHideClicked);
            Button btnShow = NewButton("< Show", 170, 72);
            btnShow.Click += new EventHandler(OnShowClicked);
            Button btnUp = NewButton("Up", 170, 120);
            btnUp.Click += new EventHandler(OnUpClicked);
            Button btnDown = NewButton("Down", 170, 152);
            btnDown.Click += new EventHandler(OnDownClicked);

            Button btnOK = NewButton("OK", 234, 226);
            btnOK.Click += new EventHandler(OnOKClicked);
            Button btnCancel = NewButton("Cancel", 318, 226);
            btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;

            this.Controls.AddRange(new Control[] { lblVisible, lblHidden, m_lstVisible, m_lstHidden, btnHide, btnShow, btnUp, btnDown, btnOK, btnCancel });
            this.ResumeLayout(false);
        }

        private Button NewButton(string text, int x, int y)
        {
            Button button = new Button();
            button.Text = text;
            // OK and Cancel are 72 wide, the other buttons 60.
            button.SetBounds(x, y, 60 + (text == "OK" || text == "Cancel" ? 12 : 0), 24);
            return button;
        }

        private void FillLists()
        {
            m_lstVisible.Items.Clear();
            foreach (Symbol symbol in m_arrVisible)
                m_lstVisible.Items.Add(symbol.Name);
            m_lstHidden.Items.Clear();
            foreach (Symbol symbol in m_arrHidden)
                m_lstHidden.Items.Add(symbol.Name);
        }

        protected void OnHideClicked(object sender, EventArgs e)
        {
            // As in the Stock View itself, at least one tile stays visible.
            int nIndex = m_lstVisible.SelectedIndex;
            if (nIndex < 0 || m_arrVisible.Count <= 1)
                return;
            Symbol symbol = (Symbol)m_arrVisible[nIndex];
            m_arrVisible.RemoveAt(nIndex);
            m_arrHidden.Add(symbol);
            m_dictVisible.Remove(symbol.Name);
            // Dictionary.Add throws if the name is already in the target, so a name must be in
            // only one of the two collections.
            m_dictHidden.Add(symbol.Name, symbol);
            FillLists();
        }

        protected void OnShowClicked(object sender, EventArgs e)
        {
            int nIndex = m_lstHidden.SelectedIndex;
            if (nIndex < 0)
                return;
            Symbol symbol = (Symbol)m_arrHidden[nIndex];
            m_arrHidden.RemoveAt(nIndex);
            m_arrVisible.Add(symbol);
            m_dictHidden.Remove(symbol.Name);
            m_dictVisible.Add(symbol.Name, symbol);
            FillLists();
        }

        protected void OnUpClicked(object sender, EventArgs e)
        {
            MoveVisible(m_lstVisible.SelectedIndex, -1);
        }

        protected void OnDownClicked(object sender, EventArgs e)
        {
            MoveVisible(m_lstVisible.SelectedIndex, 1);
        }

        private void MoveVisible(int nIndex, int nStep)
        {
            int nTarget = nIndex + nStep;
            // With three visible symbols, Down on index 2 targets 3 and is ignored; Up on index 1
            // removes that symbol and reinserts it at 0.
            if (nIndex < 0 || nTarget < 0 || nTarget >= m_arrVisible.Count)
                return;
            object symbol = m_arrVisible[nIndex];
            m_arrVisible.RemoveAt(nIndex);
            m_arrVisible.Insert(nTarget, symbol);
            FillLists();
            // FillLists clears the selection, so it is set again to the moved symbol, and repeated
            // Up or Down clicks keep moving it.
            m_lstVisible.SelectedIndex = nTarget;
        }

        protected void OnOKClicked(object sender, EventArgs e)
        {
            // The Hidden flags follow the lists only when the user confirms.
            foreach (Symbol symbol in m_arrVisible)
                symbol.Hidden = false;
            foreach (Symbol symbol in m_arrHidden)
                symbol.Hidden = true;
            // Setting DialogResult closes a form shown with ShowDialog and returns OK to the
            // caller. Cancel closes the same way through the button's own DialogResult.
            DialogResult = DialogResult.OK;
        }

        public ArrayList VisibleArray { get { return m_arrVisible; } }
        public ArrayList HiddenArray { get { return m_arrHidden; } }
        public Dictionary<string, Symbol> VisibleDictionary { get { return m_dictVisible; } }
        public Dictionary<string, Symbol> HiddenDictionary { get { return m_dictHidden; } }

        /// <summary>
        /// Adds every entry of dictFrom to dictTo; an existing name takes the new symbol.
        /// </summary>
        public static void CopyDictionary(ref Dictionary<string, Symbol> dictFrom, ref Dictionary<string, Symbol> dictTo)
        {
            foreach (KeyValuePair<string, Symbol> pair in dictFrom)
                dictTo[pair.Key] = pair.Value;
        }
    }
}
