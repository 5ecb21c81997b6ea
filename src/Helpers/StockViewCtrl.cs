/*
 * Shows a resizable tool window that lays market symbols out in a grid of fixed 100-pixel tiles,
 * each with a title, open/high/low/close/delta values, a timestamp and a candle. Host code adds
 * names with Register and pushes prices with Update, which only sets a flag that a 100 ms timer
 * turns into one repaint. Visible and hidden symbols are each held twice, in an ordered ArrayList
 * (tile order, indexed by hit testing and dragging) and a name-keyed Dictionary (lookup), so every
 * hide, unhide or remove must change both. Mouse handlers drag tiles to reorder them and open a
 * menu for hiding, SymbolManager configuration and always-on-top. Window bounds and the symbol
 * list go to an XML file on closing, and LoadData must run before the form loads for OnLoad to
 * apply the saved bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using System.Text;

namespace Helpers
{
    public class StockViewCtrl : Form
    {
        #region Private members
        /// <summary>
        /// Tile size in pixels; painting, hit testing and the resize snapping all divide or
        /// multiply by these two values, so they must stay in step.
        /// </summary>
        protected const int m_nSymbolWidth = 100;
        protected const int m_nSymbolHeight = 100;
        private const double m_dTickEighth = 0.125;
        private const double m_dTick32nd = 0.03125;
        private const double m_dTick64th = 0.015625;
        private const double m_dTick128th = 0.0078125;

        #region Handlers
        /// <summary>
        /// Raised on a left double-click over a tile, carrying the tile's index into the visible
        /// list rather than the symbol's name.
        /// </summary>
        public event StockViewEventHandler SymbolActivate;
        #endregion Handlers

        /// <summary>
        /// Visible symbols in display order; index n is drawn at row n / columns, column n %
        /// columns.
        /// </summary>
        private ArrayList m_arrSymbols;
        /// <summary>
        /// Hidden symbols, kept so they are saved to the data file and can be unhidden later.
        /// </summary>
        private ArrayList m_arrHidden;

        /// <summary>
        /// Name lookup mirroring m_arrSymbols; Update searches only here, so prices for hidden
        /// symbols are dropped.
        /// </summary>
        private Dictionary<string, Symbol> m_dictVisible;
        private Dictionary<string, Symbol> m_dictHidden;

        /// <summary>
        /// Set by Update and cleared by OnTick, so a burst of updates costs at most one repaint per
        /// timer tick.
        /// </summary>
        private bool m_bNeedRedraw;
        private System.Windows.Forms.Timer m_timer;

        private string m_strDataFile;

        /// <summary>
        /// Filled by LoadData and applied by OnLoad; stays an empty rectangle if LoadData was never
        /// called.
        /// </summary>
        protected Rectangle m_rectSaved;

        /// <summary>
        /// Client size after the last snap; OnClientSizeChanged compares against it to tell which
        /// edge the user dragged.
        /// </summary>
        protected Size m_sizePrev;
        /// <summary>
        /// Tile pressed with the left button, or -1; it becomes the drag source on the first mouse
        /// move.
        /// </summary>
        protected int m_nCurrentItem;
        protected int m_nDragItem;
        /// <summary>
        /// Tile under the cursor during a drag, outlined with a dashed pen by DrawSymbol.
        /// </summary>
        protected int m_nDropItem;
        /// <summary>
        /// Tile that was right-clicked, drawn with a gradient and used as the target of the Hide
        /// menu item.
        /// </summary>
        protected int m_nContext;
        protected bool m_bDoubleClick;

        protected ContextMenuStrip m_menuContext;
        protected ToolStripMenuItem m_mniAlwaysOnTop;
        protected ToolStripMenuItem m_mniHideSymbol;
        protected ToolStripMenuItem m_mniConfigure;
        #endregion Private members

        #region Colors
        /// <summary>
        /// Colours per tile part, replaced through SetColor; defaults are set in
        /// InitializeStockView.
        /// </summary>
        protected Color _clrCandleUp;
        protected Color _clrCandleDown;
        protected Color _clrSymbol;
        protected Color _clrOpen;
        protected Color _clrHigh;
        protected Color _clrLow;
        protected Color _clrClose;
        protected Color _clrDelta;
        protected Color _clrTime;
        protected Color _clrTitles;
        protected Color _clrBackground;
        #endregion Colors

        /// <summary>
        /// CONSTRUCTORS
        /// </summary>
        #region Constructor
        public StockViewCtrl()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Every close writes the current layout and symbol list to DataFile.
            FormClosing += new FormClosingEventHandler(OnFormClosing);
            InitializeStockView();

        }

        /// <summary>
        /// Builds the form and its context menu and wires the paint, mouse and load handlers; the
        /// double-buffered, all-painting-in-WM_PAINT styles matter because OnPaint repaints the
        /// whole client area on every invalidate.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StockViewCtrl
            // 
            this.ClientSize = new System.Drawing.Size(601, 301);
            this.Name = "StockViewCtrl";
            this.ShowIcon = false;
            this.Text = "Stock View";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResizeEnd += new System.EventHandler(this.OnResizeEnd);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
            // 
            // m_menuContext
            // 
            this.m_menuContext = new System.Windows.Forms.ContextMenuStrip();
            this.m_menuContext.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.OnContextMenuClosed);
            this.m_mniHideSymbol = (ToolStripMenuItem)this.m_menuContext.Items.Add("Hide selected symbol");
            this.m_mniHideSymbol.Click += new System.EventHandler(this.OnHideSymbolClicked);
            this.m_mniConfigure = (ToolStripMenuItem)this.m_menuContext.Items.Add("Configure");
            this.m_mniConfigure.Click += new System.EventHandler(this.OnConfigureClicked);
            {
                ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
                this.m_menuContext.Items.Add(toolStripSeparator1);
            }
            this.m_mniAlwaysOnTop = (ToolStripMenuItem)this.m_menuContext.Items.Add("Always on top");
            this.m_mniAlwaysOnTop.Click += new System.EventHandler(this.OnAlwaysOnTopClicked);
            // 
            // StockView
            // 
            this.ResumeLayout(false);
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

        }

        /// <summary>
        /// Creates the four symbol collections and the redraw timer; it has to run before Register,
        /// Update or LoadData, which the constructor ensures.
        /// </summary>
        protected void InitializeStockView()
        {
            m_arrSymbols = new ArrayList();
            m_arrHidden = new ArrayList();
            m_dictVisible = new Dictionary<string,Symbol>();
            m_dictHidden = new Dictionary<string,Symbol>();

            m_bNeedRedraw = false;
            m_timer = new System.Windows.Forms.Timer();
            // The interval caps how quickly a new price reaches the screen, because Update never
            // paints directly.
            m_timer.Interval = 100;
            m_timer.Tick += new EventHandler(OnTick);
            m_timer.Start();

            // A relative path, so the file is read and written against the process's current
            // directory.
            m_strDataFile = "Symbols.xml";

            _clrCandleUp = Color.Black;
            _clrCandleDown = Color.Black;
            _clrSymbol = Color.FromArgb(248, 248, 248);
            _clrOpen = Color.FromArgb(152, 152, 152);
            _clrHigh = Color.FromArgb(152, 152, 152);
            _clrLow = Color.FromArgb(152, 152, 152);
            _clrClose = Color.FromArgb(152, 152, 152);
            _clrDelta = Color.FromArgb(152, 152, 152);
            _clrTime = Color.FromArgb(152, 152, 152);
            _clrTitles = Color.Green;
            _clrBackground = Color.FromArgb(220, 220, 220);
            


            // Starts the event with a handler so the direct invocation in OnMouseDoubleClick has a
            // target while that handler stays attached.
            SymbolActivate = new StockViewEventHandler(OnSymbolDoubleClick);
        }

        #endregion Constructor

        /// <summary>
        /// EVENT HANDLERS
        /// </summary>
        #region Event Handlers
        protected void OnLoad(object sender, EventArgs e)
        {
            // Restores the bounds read by LoadData; MatchPerfectSize below then snaps them to
            // whole tiles.
            this.Left = m_rectSaved.Left;
            this.Top = m_rectSaved.Top;
            this.Width = m_rectSaved.Width;
            this.Height = m_rectSaved.Height;

            // Recording the size after the restore makes MatchPerfectSize see no change and take
            // its arrange branch.
            m_sizePrev = ClientSize;
            m_timer.Start();

            // No press, drag, drop target or context tile is active when the window first appears.
            m_nCurrentItem = -1;
            m_nDragItem = -1;
            m_nDropItem = -1;
            m_nContext = -1;
            m_bDoubleClick = false;

            // Goes through the TopMost property below so the menu checkmark shows the state.
            TopMost = true;

            MatchPerfectSize();
        }

        protected void OnTick(object sender, EventArgs e)
        {
            // Turns the flag set by Update into a single Invalidate per tick.
            if (m_bNeedRedraw)
            {
                Invalidate();
                m_bNeedRedraw = false;
            }
        }

        protected void OnResizeEnd(object sender, EventArgs e)
        {
            // False means the user's resize is snapped along the changed dimension only; with no
            // change nothing is rearranged.
            OnClientSizeChanged(false);
        }

        protected void OnLocationChanged(object sender, EventArgs e)
        {
        }

        protected void OnMouseDown(object sender, MouseEventArgs e)
        {
            // A left press records the tile under the cursor and captures the mouse so the release
            // that ends a drag is still delivered here.
            if (e.Button == MouseButtons.Left)
            {
                // A press already recorded is kept until OnMouseUp ends the drag or OnMouseMove
                // sees the button up.
                if (m_nCurrentItem == -1)
                {
                    int item = HitTest(e.Location);
                    if (item != -1)
                    {
                        m_nCurrentItem = item;
                        this.Capture = true;
                    }
                    else
                    {
                        m_nCurrentItem = -1;
                    }

                }

                // Any left click clears the right-click highlight.
                m_nContext = -1;
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Get symbol that was clicked
                m_nContext = HitTest(e.Location);
                            
                Invalidate();

                // Show context menu
                Point pt = new Point(e.Location.X + Left, e.Location.Y + Top);
                // ContextMenuStrip.Show takes screen coordinates, so the client point is shifted
                // by the form's position plus an estimate of the border and tool-window caption.
                pt.X += (int)(SystemInformation.Border3DSize.Width * 2.5);
                pt.Y += (int)(SystemInformation.ToolWindowCaptionHeight + (SystemInformation.Border3DSize.Height * 2.5));

                // Hiding needs a clicked tile and at least two visible symbols, matching
                // HideSymbol's rule that one tile must remain.
                if (m_nContext == -1 || m_arrSymbols.Count == 1)
                    m_mniHideSymbol.Enabled = false;
                else
                    m_mniHideSymbol.Enabled = true;

                // Configure is offered whenever any symbol, visible or hidden, exists.
                if (m_arrHidden.Count > 0 || m_arrSymbols.Count > 0)
                    m_mniConfigure.Enabled = true;
                else
                    m_mniConfigure.Enabled = false;
                
                m_menuContext.Show(pt);

                // A right click cancels any pending left press so no drag starts from it.
                m_nCurrentItem = -1;
                this.Invalidate();
            }
        }

        protected void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // When an item was chosen, m_nContext is left for that item's handler, which reads it
            // and resets it itself.
            if (e.CloseReason != ToolStripDropDownCloseReason.ItemClicked)
            {

                m_nContext = -1;
                Invalidate();
            }
        }

        protected void OnMouseUp(object sender, MouseEventArgs e)
        {
            // Only a press that turned into a drag is handled; a click without movement leaves
            // m_nCurrentItem for OnMouseMove to clear.
            if (m_nDragItem != -1)
            {
                this.Capture = false;

                // A drop outside the tiles gives -1, which MoveSymbol rejects, so the tile stays
                // where it was.
                int n = HitTest(e.Location);
                if (m_nDragItem != n)
                {
                    Symbol symbol = (Symbol)m_arrSymbols[m_nDragItem];
                    MoveSymbol(symbol.Name, n);
                }

                m_nCurrentItem = -1;
                m_nDragItem = -1;
                m_nDropItem = -1;

                this.Cursor = Cursors.Arrow;

                Invalidate();
            }
        }

        protected void OnMouseMove(object sender, MouseEventArgs e)
        {
            // The first move with the left button held turns the pressed tile into the drag source
            // and switches to the hand cursor; later moves only track the drop tile.
            if (m_nCurrentItem != -1)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (m_nDragItem == -1)
                    {
                        m_nDragItem = m_nCurrentItem;
                        this.Cursor = Cursors.Hand;
                    }
                    else
                    {
                        m_nDropItem = HitTest(e.Location);
                    }
                    this.Invalidate();
                }
                else
                {
                    // Moving with the button up means the press ended without a drag, so it is
                    // forgotten.
                    m_nCurrentItem = -1;
                }
            }

        }

        protected void OnMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Subscribers receive the index and can resolve it with GetSymbol.
                int item = HitTest(e.Location);
                if (item != -1)
                {
                    StockViewEventArgs args = new StockViewEventArgs(item);
                    SymbolActivate(this, args);
                }
            }
        }

        protected void OnAlwaysOnTopClicked(object sender, EventArgs e)
        {
            // Toggling through the property keeps the menu checkmark in step.
            TopMost = !TopMost;
            m_nContext = -1;
            Invalidate();
        }

        protected void OnHideSymbolClicked(object sender, EventArgs e)
        {
            // Uses the right-clicked index; -1 is out of range and HideSymbol returns false.
            HideSymbol(m_nContext);
            m_nContext = -1;
            Invalidate();
        }

        protected void OnConfigureClicked(object sender, EventArgs e)
        {
            // TopMost is dropped while the modal dialog is open so the dialog is not kept behind
            // this window, then restored at the end.
            bool bTopMost = this.TopMost;
            if (bTopMost)
                this.TopMost = false;

            SymbolManager manager = new SymbolManager(m_arrSymbols, m_arrHidden, m_dictVisible, m_dictHidden);
            if (manager.ShowDialog() == DialogResult.OK)
            {
                // On OK the manager's arrays are cloned, so later edits to the manager's lists do
                // not reach this control.
                m_arrSymbols = (ArrayList)manager.VisibleArray.Clone();
                m_arrHidden = (ArrayList)manager.HiddenArray.Clone();

                // The dictionaries are cleared and refilled in place, keeping the same instances
                // held in the fields.
                m_dictVisible.Clear();
                m_dictHidden.Clear();

                Dictionary<string, Symbol> dictVis = manager.VisibleDictionary;
                Dictionary<string, Symbol> dictHid = manager.HiddenDictionary;

                SymbolManager.CopyDictionary(ref dictVis, ref m_dictVisible);
                SymbolManager.CopyDictionary(ref dictHid, ref m_dictHidden);
                // The visible count may have changed, so the grid is re-snapped and arranged.
                OnClientSizeChanged(true);
            }

            m_nContext = -1;
            Invalidate();

            if (TopMost != bTopMost)
                TopMost = bTopMost;
        }

        protected void OnMatchPerfectSizeClicked(object sender, EventArgs e)
        {
            // Re-arranges the grid exactly as after a hide or unhide.
            MatchPerfectSize();
            m_nContext = -1;
            Invalidate();
        }

        /// <summary>
        /// Default SymbolActivate target; it does nothing.
        /// </summary>
        protected void OnSymbolDoubleClick(object sender, StockViewEventArgs e)
        {
            
        }

        protected void OnFormClosing(object sender, EventArgs e)
        {
            // The Boolean result is ignored, so a failed save never stops the form from closing.
            SaveData();
        }


        #endregion Event Handlers

        #region Drawing routines
        /// <summary>
        /// Paints the background, then each visible symbol in list order, filling a row before
        /// moving down.
        /// </summary>
        private void OnPaint(object sender, PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;

            Brush backBrush = new SolidBrush(_clrBackground);
            e.Graphics.FillRectangle(backBrush, rect);

            // Outer width minus client width plus one; example: with a 16-pixel frame, a window
            // snapped to three tiles is 317 wide with a 301-pixel client, nBorder is 17 and (317 -
            // 17) / 100 gives 3 columns, the same count OnClientSizeChanged laid out.
            int nBorder = Size.Width - ClientSize.Width + 1;
            int nItemsInRow = (Width - nBorder) / m_nSymbolWidth;

            int nRow = 0, nColumn = 0;

            for (int j = 0; j < m_arrSymbols.Count; j++ )
            {
                Symbol symbol = (Symbol)m_arrSymbols[j];

                // The 100-pixel cell for the current row and column.
                Rectangle fill = new Rectangle(
                      nColumn * m_nSymbolWidth,
                      nRow * m_nSymbolHeight,
                      m_nSymbolWidth,
                      m_nSymbolHeight);
                // DrawRectangle paints the right and bottom edges at Right and Bottom, one pixel
                // outside the fill, so the clip is one pixel larger to keep that border.
                Rectangle stroke = new Rectangle(fill.Left, fill.Top, fill.Width + 1, fill.Height + 1);

                // The clip keeps a tile's text and candle from spilling into its neighbours.
                e.Graphics.Clip = new Region(stroke);
                DrawSymbol(
                    e.Graphics,
                    fill,
                    symbol,
                    j);

                // Values and candle appear only after the first Update; until then DrawSymbol
                // shows a loading message.
                if (symbol.Updated)
                {
                             
                    // Draw timestamp
                    DrawTimestamp(e.Graphics, fill, symbol);

                    Rectangle candle = fill;
                    // A 5-pixel-wide column ending 10 pixels from the tile's right edge, running
                    // from 20 pixels below the top for 75 pixels.
                    candle.X = candle.Right - 10 - 5;
                    candle.Y += 20;
                    candle.Width = 5;
                    candle.Height = 75;
                    DrawCandle(e.Graphics, candle, symbol);
                }
                nColumn++;
                if (nColumn == nItemsInRow)
                {
                    
                    nRow++;
                    nColumn = 0;
                }
            }
            
        }

        private void DrawSymbol(Graphics gs, Rectangle rect, Symbol symbol, int nIndex)
        {
            // The dragged tile takes precedence over the right-clicked one; both use a gradient
            // from the tile colour to the background, at 225 and 45 degrees.
            if (nIndex == m_nDragItem)
            {
                LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, _clrSymbol, _clrBackground, 225);
                gs.FillRectangle(gradientBrush, rect);
            }

            else if (nIndex == m_nContext)
            {
                LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, _clrSymbol, _clrBackground, 45);
                gs.FillRectangle(gradientBrush, rect);
            }

            else
            {
                Brush brush = new SolidBrush(_clrSymbol);
                gs.FillRectangle(brush, rect);
            }

            // The drop target keeps its fill and gets a dashed outline inset by 2 pixels.
            if (nIndex == m_nDropItem)
            {
                Pen pen = new Pen(Color.DarkBlue, 2);
                pen.DashStyle = DashStyle.Dash;
                Rectangle dropRect = new Rectangle(rect.X + 2, rect.Y + 2, rect.Width - 3, rect.Height - 3);
                gs.DrawRectangle(pen, dropRect);
            }

            Pen Pen = new Pen(Color.FromArgb(152, 152, 152), 1);
            gs.DrawRectangle(Pen, rect);

            Brush textBrush = new SolidBrush(_clrTitles);
            // The title uses the top 20 pixels, the band that DrawTimestamp skips before placing
            // the value rows.
            Rectangle symbolRect = new Rectangle(rect.Left, rect.Top, rect.Width, 20);
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            gs.DrawString(symbol.Name, Font, textBrush, symbolRect, format);

            if (!symbol.Updated)
                DrawLoading(gs, rect, "Loading...");
        }

        /// <summary>
        /// Picks the largest of 30, 20 and 10 point bold whose measured text is narrower than the
        /// tile; 10 point is used even when it does not fit.
        /// </summary>
        private void DrawLoading(Graphics g, Rectangle rect, string strMessage)
        {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            Font font = new Font(Font.FontFamily, 30, FontStyle.Bold);
            SizeF size = g.MeasureString(strMessage, font);
            if (size.Width >= rect.Width)
            {
                font = new Font(Font.FontFamily, 20, FontStyle.Bold);
                size = g.MeasureString(strMessage, font);
                if (size.Width >= rect.Width)
                {
                    font = new Font(Font.FontFamily, 10, FontStyle.Bold);
                    size = g.MeasureString(strMessage, font);
                }
            }

            Brush brush = new SolidBrush(_clrTitles);
            // The mode is set on the shared paint Graphics, so it also applies to everything drawn
            // later in the same paint.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.DrawString(strMessage, font, brush, rect, format);
        }

        private void DrawTimestamp(Graphics g, Rectangle rect, Symbol symbol)
        {
            // The value area lies between the 20-pixel title band and the 20-pixel time band, and
            // stops 20 pixels short of the right edge to leave room for the candle.
            Rectangle labels = new Rectangle(rect.Left, rect.Top + 20, rect.Width - 20, rect.Height - 40);
            DrawLabels(g, labels, symbol);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            Brush brush = new SolidBrush(_clrTime);
            Rectangle timeRect = new Rectangle(rect.Left + 5, rect.Bottom - 20, rect.Width, 20);
            // Formatted with the current culture's long time pattern.
            string strTime = symbol.Time.ToLongTimeString();
            g.DrawString(strTime, Font, brush, timeRect, format);
        }

        /// <summary>
        /// Draws five rows, O, H, L, C and the delta sign, each labels.Height / 5 tall; in a
        /// 100-pixel tile the area is 60 high, so rows are 12 pixels.
        /// </summary>
        private void DrawLabels(Graphics g, Rectangle labels, Symbol symbol)
        {
            Font font = Font;
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            int cyLabel = labels.Height / 5;
            SizeF size = g.MeasureString("X", font, labels.Width, format);

            Rectangle rectLabels = new Rectangle(labels.Left + 5, labels.Top, labels.Width - 5, cyLabel);
            Brush brush = new SolidBrush(_clrOpen);
            g.DrawString("O", font, brush, rectLabels, format);
            rectLabels.Y += cyLabel;

            brush = new SolidBrush(_clrHigh);
            g.DrawString("H", font, brush, rectLabels, format);
            rectLabels.Y += cyLabel;

            brush = new SolidBrush(_clrLow);
            g.DrawString("L", font, brush, rectLabels, format);
            rectLabels.Y += cyLabel;

            brush = new SolidBrush(_clrClose);
            g.DrawString("C", font, brush, rectLabels, format);
            rectLabels.Y += cyLabel;

            brush = new SolidBrush(_clrDelta);
            g.DrawString("∆", font, brush, rectLabels, format);

            // A vertical grey rule 20 pixels in separates the letter column from the values.
            Point ptVTop = new Point(labels.Left + 5 + 15, labels.Top);
            Point ptVBottom = new Point(labels.Left + 5 + 15, labels.Bottom - 3);
            Pen pen = new Pen(Color.FromArgb(152, 152, 152));
            g.DrawLine(pen, ptVTop, ptVBottom);

            StringFormat formatValue = new StringFormat();
            formatValue.Alignment = StringAlignment.Far;
            formatValue.LineAlignment = StringAlignment.Center;
            SizeF sizeValue = g.MeasureString(symbol.FormatPrice(symbol.RangeHigh), font, labels.Width, formatValue); 

            // Values are right-aligned in a box from 25 pixels in to 5 pixels short of the area's
            // right edge.
            Rectangle rectValue = new Rectangle(labels.Left + 25, labels.Top, labels.Width - 30, cyLabel);

            brush = new SolidBrush(_clrOpen);
            g.DrawString(symbol.FormatPrice(symbol.Open), font, brush, rectValue, formatValue);
            rectValue.Y += cyLabel;

            brush = new SolidBrush(_clrHigh);
            g.DrawString(symbol.FormatPrice(symbol.High), font, brush, rectValue, formatValue);
            rectValue.Y += cyLabel;

            brush = new SolidBrush(_clrLow);
            g.DrawString(symbol.FormatPrice(symbol.Low), font, brush, rectValue, formatValue);
            rectValue.Y += cyLabel;

            brush = new SolidBrush(_clrClose);
            g.DrawString(symbol.FormatPrice(symbol.Close), font, brush, rectValue, formatValue);

            // Only a positive delta gets an explicit plus; FormatPrice already adds the minus for
            // negatives and zero has no sign.
            string strDelta = "";
            if (symbol.Delta > 0)
                strDelta = "+" + symbol.FormatPrice(symbol.Delta);
            else
                 strDelta = symbol.FormatPrice(symbol.Delta);

            rectValue.Y += cyLabel;

            brush = new SolidBrush(_clrDelta);
            g.DrawString(strDelta, font, brush, rectValue, formatValue);
        }

        /// <summary>
        /// Scales prices into the rectangle: cyPoint is pixels per price unit; example: a range of
        /// 100 to 110 over 75 pixels gives 7.5, so a high of 108 sits (110 - 108) * 7.5 = 15 pixels
        /// below the top and a low of 102 sits 15 pixels above the bottom.
        /// </summary>
        private void DrawCandle(Graphics g, Rectangle rect, Symbol symbol)
        {
            Pen penLine = new Pen(_clrCandleUp, 2);

            double dRange = symbol.RangeHigh - symbol.RangeLow;
            // A flat range would divide by zero, so it is treated as one price unit.
            if (dRange < 1e-8)
                dRange = 1;
            double cyPoint = rect.Height / dRange;

            int yHigh = rect.Top + (int)((symbol.RangeHigh - symbol.High) * cyPoint);
            int yLow = rect.Bottom - (int)((symbol.Low - symbol.RangeLow) * cyPoint);

            Point ptTop = new Point(rect.Left + rect.Width / 2, yHigh);
            Point ptBottom = new Point(rect.Left + rect.Width / 2, yLow);
            g.DrawLine(penLine, ptTop, ptBottom);

            int yOpen, yClose;
            // With a positive delta the close is the higher price, so it supplies the body's top
            // edge; otherwise the open does.
            if (symbol.Delta > 0)
            {
                yOpen = rect.Top + (int)((symbol.RangeHigh - symbol.Close) * cyPoint);
                yClose = rect.Top + (int)((symbol.RangeHigh - symbol.Open) * cyPoint);
            }
            else
            {
                yOpen = rect.Top + (int)((symbol.RangeHigh - symbol.Open) * cyPoint);
                yClose = rect.Top + (int)((symbol.RangeHigh - symbol.Close) * cyPoint);
            }

            // The body is 9 pixels wide around the wick, wider than the 5-pixel column it is
            // given; only the tile clip bounds it.
            int xLeft = rect.Left + rect.Width / 2 - 5;
            int xRight = rect.Left + rect.Width / 2 + 4;

            // The extra pixel keeps a body with open equal to close visible as a one-pixel line.
            Rectangle rectCandle = new Rectangle(xLeft, yOpen, xRight - xLeft, yClose - yOpen + 1);
            Color clrCandle;
            // Zero delta counts as up and is drawn green.
            if(symbol.Delta < 0)
            {
                clrCandle = Color.Red;
            }
            else
            {
                clrCandle = Color.Green;
            }
            Brush brush = new SolidBrush(clrCandle);
            g.FillRectangle(brush, rectCandle);

            // The black outline is drawn one pixel higher than the fill.
            rectCandle.Offset(0, -1);
            Pen pen = new Pen(Color.Black);
            g.DrawRectangle(pen, rectCandle);
        }
        #endregion Drawing routines

        /// <summary>
        /// Moves the named symbol within the visible list only; the dictionary is untouched because
        /// membership does not change; example: [A, B, C, D] moving A to 2 removes it to get [B, C,
        /// D] and inserts it to get [B, C, A, D].
        /// </summary>
        public bool MoveSymbol(string strSymbol, int nPos)
        {
            bool bDone = false;

            // Rejects -1 from a drop outside the tiles as well as any index past the end.
            if (nPos < 0 || nPos >= m_arrSymbols.Count)
                return bDone;

            for(int i = 0; i < m_arrSymbols.Count; i++)
            {
                Symbol symbol = (Symbol)m_arrSymbols[i];
                // The loop keeps running after a move, but when it reaches the moved symbol i
                // equals nPos, so it is not moved twice.
                if (symbol.Name == strSymbol && i != nPos)
                {
                    m_arrSymbols.RemoveAt(i);
                    m_arrSymbols.Insert(nPos, symbol);
                    bDone = true;
                }
            }

            return bDone;
        }

        /// <summary>
        /// Snaps the window to whole tiles and returns true only when the near-square fallback was
        /// used; when just the width changed, columns come from the width and rows by ceiling, e.g.
        /// 7 symbols at 3 columns give 7 / 3 = 2, raised to 3 rows.
        /// </summary>
        private bool OnClientSizeChanged(bool bTurn)
        {
            bool bDone = false;
            try
            {
                if (ClientSize.Width != m_sizePrev.Width && ClientSize.Height == m_sizePrev.Height)
                {
                    int nBorder = Size.Width - ClientSize.Width + 1;
                    int nItemsInRow = (this.Width - nBorder) / m_nSymbolWidth;
                    // Columns are capped at the symbol count and kept at least 1, so the division
                    // below cannot be by zero.
                    if (nItemsInRow > m_arrSymbols.Count)
                        nItemsInRow = m_arrSymbols.Count;
                    if (nItemsInRow == 0)
                        nItemsInRow = 1;
                    int nRows = m_arrSymbols.Count / nItemsInRow;
                    if (nRows * nItemsInRow < m_arrSymbols.Count)
                        nRows++;

                    int nBorderHeight = Size.Height - ClientSize.Height + 1;
                    this.Width = nItemsInRow * m_nSymbolWidth + nBorder;
                    this.Height = nRows * m_nSymbolHeight + nBorderHeight;
                }

                else if (ClientSize.Height != m_sizePrev.Height && ClientSize.Width == m_sizePrev.Width)
                {
                    // Height-only change: rows come from the height, columns by ceiling, then rows
                    // are recomputed; example: 7 symbols at 2 rows give 4 columns and (7 + 3) / 4
                    // = 2 rows.
                    int nBorderHeight = Size.Height - ClientSize.Height + 1;
                    int nRows = (this.Height - nBorderHeight) / m_nSymbolHeight;
                    if (nRows > m_arrSymbols.Count)
                        nRows = m_arrSymbols.Count;
                    if (nRows == 0)
                        nRows = 1;
                    int nItemsInRow = m_arrSymbols.Count / nRows;
                    if (nItemsInRow * nRows < m_arrSymbols.Count)
                    {
                        nItemsInRow++;
                        nRows = (m_arrSymbols.Count + nItemsInRow - 1) / nItemsInRow;
                    }

                    int nBorder = Size.Width - ClientSize.Width + 1;
                    this.Width = nItemsInRow * m_nSymbolWidth + nBorder;
                    this.Height = nRows * m_nSymbolHeight + nBorderHeight;
                }

                else if (ClientSize.Width != m_sizePrev.Width && ClientSize.Height != m_sizePrev.Height)
                {
                    // When both edges moved, the width decides, as in the width-only case.
                    int nBorder = Size.Width - ClientSize.Width + 1;
                    int nItemsInRow = (this.Width - nBorder) / m_nSymbolWidth;
                    if (nItemsInRow > m_arrSymbols.Count)
                        nItemsInRow = m_arrSymbols.Count;
                    if (nItemsInRow == 0)
                        nItemsInRow = 1;
                    int nRows = m_arrSymbols.Count / nItemsInRow;
                    if (nRows * nItemsInRow < m_arrSymbols.Count)
                        nRows++;

                    int nBorderHeight = Size.Height - ClientSize.Height + 1;
                    this.Width = nItemsInRow * m_nSymbolWidth + nBorder;
                    this.Height = nRows * m_nSymbolHeight + nBorderHeight;
                }

                else if (bTurn)
                {
                    // With no size change and bTurn set, an exact grid from GetPerfectMatchSize is
                    // used; an empty size means none was found.
                    Size perfect = GetPerfectMatchSize();
                    if (perfect.IsEmpty)
                    {
                        // Fallback near-square arrangement; example: 5 symbols give nDim 2 and
                        // nRows 3, so the window becomes 3 tiles wide and 2 tall.
                        int nDim = (int)Math.Sqrt(m_arrSymbols.Count);
                        int nRows = m_arrSymbols.Count / nDim;
                        if (nRows * nDim < m_arrSymbols.Count)
                            nRows++;

                        int nBorder = Size.Width - ClientSize.Width + 1;
                        int nBorderHeight = Size.Height - ClientSize.Height + 1;
                        this.Width = nRows * m_nSymbolWidth + nBorder;
                        this.Height = nDim * m_nSymbolHeight + nBorderHeight;

                        bDone = true;
                    }
                    else
                    {
                        this.Width = perfect.Width;
                        this.Height = perfect.Height;
                    }
                }

                // Stored after resizing so the next call compares against the snapped size; an
                // exception skips this and leaves the old value.
                m_sizePrev = ClientSize;
                Invalidate();
            }

            catch
            {
            }

            // Exceptions are swallowed, so a failed snap leaves the window as the user sized it.
            return bDone;
        }

        /// <summary>
        /// Looks for the smallest divisor i of the count with 3 &lt;= i &lt; count and returns
        /// count / i tiles across and i tiles down; example: 12 symbols give i = 3, so 4 tiles wide
        /// and 3 tall.
        /// </summary>
        private Size GetPerfectMatchSize()
        {
            int nBorder = Size.Width - ClientSize.Width + 1;
            int nBorderHeight = Size.Height - ClientSize.Height + 1;

            // An empty list still gets one tile's worth of window.
            if (m_arrSymbols.Count == 0)
                return new Size(m_nSymbolWidth + nBorder, m_nSymbolHeight + nBorderHeight);

            int nColumns = -1;
            int nRows = -1;
            for (int i = 3; i < m_arrSymbols.Count; i++)
            {
                nRows = m_arrSymbols.Count / i;
                if (nRows * i == m_arrSymbols.Count)
                {
                    nColumns = i;
                    break;
                }
            }
            if (nColumns != -1 && nRows != -1)
            {
                int cx = nRows * m_nSymbolWidth + nBorder;
                int cy = nColumns * m_nSymbolHeight + nBorderHeight;

                return new Size(cx, cy);
            }
            // Counts with no such divisor, such as 1 to 5, 7 or any prime, return an empty size so
            // the caller falls back.
            return new Size(0, 0);
        }

        private int HitTest(Point ptClient)
        {
            // Maps a client point to an index into m_arrSymbols, or -1.
            if (m_arrSymbols.Count == 0)
                return -1;
            // The last column and row of pixels are the extra border pixel the layout adds, so
            // they belong to no tile.
            if (ptClient.X < 0 || ptClient.Y < 0 || ptClient.X >= ClientSize.Width - 1 ||
                ptClient.Y >= ClientSize.Height - 1)
                return -1;

            int nColumn = ptClient.X / m_nSymbolWidth;
            int nRow = ptClient.Y / m_nSymbolHeight;

            // First-row hits return the column directly.
            if (nRow == 0)
                return nColumn;

            // Recomputes columns from the client width; example: a 301-pixel client with nBorder
            // 17 gives 284 / 100 = 2, and since 200 < 301 it becomes 3, matching OnPaint.
            int nBorder = Size.Width - ClientSize.Width + 1;
            int nItemsInRow = (ClientSize.Width - nBorder) / m_nSymbolWidth;
            if (nItemsInRow * m_nSymbolWidth < ClientSize.Width)
                nItemsInRow++;

            // Row-major index; a point in an empty cell of the last row gives an index past the
            // end and returns -1.
            int nHit = nRow * (nItemsInRow) + nColumn;
            if (nHit < m_arrSymbols.Count)
                return nHit;

            return -1;
        }

        // Interface methods
        public bool Register(string strSymbol, double tickSize)
        {
            // Null or empty names are refused.
            if (String.IsNullOrEmpty(strSymbol))
                return false;

            // A name already present, visible or hidden, only has its tick size replaced and
            // returns false.
            Symbol symbolFound = null;
            m_dictVisible.TryGetValue(strSymbol, out symbolFound);
            if (null != symbolFound)
            {
                symbolFound.TickSize = tickSize;
                return false;
            }
            
            m_dictHidden.TryGetValue(strSymbol, out symbolFound);
            if (null != symbolFound)
            {
                symbolFound.TickSize = tickSize;
                return false;
            }

            // New symbols go to the end of the visible list and are not drawn with values until
            // their first Update; the window is neither resized nor repainted here.
            Symbol symbol = new Symbol(strSymbol, tickSize);
            int nCountBefore = m_arrSymbols.Count;
            m_arrSymbols.Add(symbol);
            m_dictVisible.Add(symbol.Name, symbol);

            // True only when the list grew by exactly one.
            if (m_arrSymbols.Count != nCountBefore + 1)
                return false;

            return true;
        }

        public bool Unregister(string strSymbol)
        {
            // Removes a symbol wherever it is, searching the hidden list first and returning as
            // soon as it is removed there.
            bool bUnregistered = false;
            if (String.IsNullOrEmpty(strSymbol))
                return bUnregistered;
            
            for (int i = 0; i < m_arrHidden.Count; i++)
            {
                Symbol symbol = (Symbol)m_arrHidden[i];
                if (symbol.Name == strSymbol)
                {
                    m_arrHidden.RemoveAt(i);
                    bUnregistered = true;
                    break;
                }
            }

            Symbol symbolFound = null;

            // Because && short-circuits, the dictionary entry is removed only when the list entry
            // was also found and removed.
            m_dictHidden.TryGetValue(strSymbol, out symbolFound);
            if (null != symbolFound)
                bUnregistered = bUnregistered && m_dictHidden.Remove(strSymbol);

            if (bUnregistered)
                return bUnregistered;

            // Only reached when the name was not removed from the hidden side.
            for (int i = 0; i < m_arrSymbols.Count; i++)
            {
                try
                {
                    Symbol symbol = (Symbol)m_arrSymbols[i];
                    if (symbol.Name == strSymbol)
                    {
                        m_arrSymbols.RemoveAt(i);
                        bUnregistered = true;
                        break;
                    }
                }
                catch
                {
                }
            }

            symbolFound = null;
            m_dictVisible.TryGetValue(strSymbol, out symbolFound);
            if (null != symbolFound)
                bUnregistered = bUnregistered && m_dictVisible.Remove(strSymbol);

            return bUnregistered;
        }

        public Symbol GetSymbol(int nIndex)
        {
            Symbol symbol = null;
            // Out-of-range indices give null instead of an exception.
            if (nIndex >= 0 && nIndex < m_arrSymbols.Count)
            {
                try
                {
                    symbol = (Symbol)m_arrSymbols[nIndex];
                }
                catch
                {
                }
            }
            return symbol;
        }

        public int SymbolsCount
        {
            get
            {
                return m_arrSymbols.Count;
            }
        }

        public bool Update(
                    string strSymbol,
                    DateTime dtTime,
                    double open,
                    double high,
                    double low,
                    double close,
                    double delta,
                    double rangeHigh,
                    double rangeLow,
                    bool bAdjustSize)
        {
            // Same as the nine-argument overload, optionally followed by a full re-arrange of the
            // window.
            bool bUpdated = Update(strSymbol, dtTime, open, high, low, close, delta, rangeHigh, rangeLow);
            if (bAdjustSize)
                MatchPerfectSize();
            return bUpdated;
        }

        public bool Update(
                    string strSymbol,
                    DateTime dtTime,
                    double open,
                    double high,
                    double low,
                    double close,
                    double delta,
                    double rangeHigh,
                    double rangeLow)
        {
            // Only a visible symbol is updated; empty, unknown or hidden names return false.
            bool bDone = false;
            if (String.IsNullOrEmpty(strSymbol))
                return bDone;

            Symbol symbol = null;
            m_dictVisible.TryGetValue(strSymbol, out symbol);

            if (null != symbol)
            {
                symbol.Update(dtTime, open, high, low, close, delta, rangeHigh, rangeLow);

                // The repaint is deferred to OnTick, so many calls between ticks paint once.
                m_bNeedRedraw = true;

                return true;
            }
        
            return false;
        }

        /// <summary>
        /// Moves the symbol at a visible index to the hidden collections, marks it hidden and
        /// re-arranges the grid.
        /// </summary>
        public bool HideSymbol(int nIndex)
        {
            // At least one visible tile must remain.
            if (m_arrSymbols.Count <= 1)
                return false;

            if (nIndex >= 0 && nIndex < m_arrSymbols.Count)
            {
                try
                {
                    Symbol symbol = (Symbol)m_arrSymbols[nIndex];
                    symbol.Hidden = true;

                    m_arrHidden.Add(symbol);
                    m_arrSymbols.Remove(symbol);
                    m_dictHidden.Add(symbol.Name, symbol);
                    m_dictVisible.Remove(symbol.Name);

                    // Removing a tile changes the grid, so the window is re-arranged.
                    OnClientSizeChanged(true);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        public bool UnhideSymbol(string strSymbol)
        {
            Symbol symbol = null;
            bool bFound = false;
            // Linear search of the hidden list; the bFound flag matters because symbol still holds
            // the last item checked when nothing matched.
            for(int i = 0; i < m_arrHidden.Count; i++)
            {
                symbol = (Symbol)m_arrHidden[i];
                if(symbol.Name == strSymbol)
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound && symbol.Hidden)
            {
                symbol.Hidden = false;

                // An unhidden symbol is appended after the visible ones.
                m_arrSymbols.Add(symbol);
                m_arrHidden.Remove(symbol);
                m_dictVisible.Add(symbol.Name, symbol);
                m_dictHidden.Remove(symbol.Name);

                OnClientSizeChanged(true);
                return true;
            }
            return false;
        }

        public bool HideSymbol(string strSymbol)
        {
            // Name-based counterpart of HideSymbol(int), with the same rule that one visible tile
            // must remain.
            if (m_arrSymbols.Count <= 1)
                return false;

            Symbol symbol = null;
            // A name that is unknown or already hidden is not found here and gives false.
            m_dictVisible.TryGetValue(strSymbol, out symbol);
            if (null != symbol)
            {
                    m_arrHidden.Add(symbol);
                    m_arrSymbols.Remove(symbol);
                    m_dictHidden.Add(symbol.Name, symbol);
                    m_dictVisible.Remove(symbol.Name);
                    symbol.Hidden = true;

                    OnClientSizeChanged(true);
                    return true;
            }

            return false;
        }

        public bool UnhideAllSymbols()
        {
            bool bDone = false;
            // Every symbol is inserted at the original end of the visible list; walking the hidden
            // list backwards keeps its order, e.g. visible [A], hidden [X, Y] becomes [A, Y] then
            // [A, X, Y].
            int nAt = m_arrSymbols.Count;
            // Walking backwards also means removing the current item never shifts one not yet
            // visited.
            for (int j = m_arrHidden.Count - 1; j >= 0 && j < m_arrHidden.Count; j--)
            {
                try
                {
                    Symbol symbolUnhide = (Symbol)m_arrHidden[j];
                    if (symbolUnhide.Hidden)
                    {
                        m_arrSymbols.Insert(nAt, symbolUnhide);
                        m_arrHidden.Remove(symbolUnhide);
                        m_dictVisible.Add(symbolUnhide.Name, symbolUnhide);
                        m_dictHidden.Remove(symbolUnhide.Name);
                        symbolUnhide.Hidden = false;
                        bDone = true;
                    }
                }
                catch
                {
                }
            }

            // The window is re-arranged once, only if something was unhidden.
            if (bDone)
                OnClientSizeChanged(true);
            return bDone;
        }

        public bool MatchPerfectSize()
        {
            // With the client size unchanged since the last snap this picks an exact grid or the
            // near-square fallback; after an unsnapped resize it snaps along the changed edge
            // instead.
            return OnClientSizeChanged(true);
        }

        public void SetColor(SymbolPart part, Color color, bool bRedraw)
        {
            // Parts not listed leave all colours unchanged.
            switch (part)
            {
                case SymbolPart.CandleUp:
                    _clrCandleUp = color;
                    break;
                case SymbolPart.CandleDown:
                    _clrCandleDown = color;
                    break;
                case SymbolPart.Symbol:
                    _clrSymbol = color;
                    break;
                case SymbolPart.Open:
                    _clrOpen = color;
                    break;
                case SymbolPart.High:
                    _clrHigh = color;
                    break;
                case SymbolPart.Low:
                    _clrLow = color;
                    break;
                case SymbolPart.Close:
                    _clrClose = color;
                    break;
                case SymbolPart.Delta:
                    _clrDelta = color;
                    break;
                case SymbolPart.Time:
                    _clrTime = color;
                    break;
                case SymbolPart.Titles:
                    _clrTitles = color;
                    break;
                case SymbolPart.Background:
                    _clrBackground = color;
                    break;
            }
            // bRedraw false lets a caller set several colours and repaint once.
            if (bRedraw)
                Invalidate();
        }

        /// <summary>
        /// This property hides Form.TopMost rather than overriding it, so the menu checkmark
        /// follows it only when it is set through a StockViewCtrl reference.
        /// </summary>
        public bool TopMost
        {
            get
            {
                return base.TopMost;
            }
            set
            {
                m_mniAlwaysOnTop.Checked = value;
                base.TopMost = value;
            }
        }

        public string DataFile
        {
            get
            {
                return m_strDataFile;
            }
            set
            {
                // Null or empty values are ignored and the previous path is kept.
                if(!String.IsNullOrEmpty(value))
                    m_strDataFile = value;
            }
        }

        public bool SaveData()
        {
            // Writes to the current DataFile path.
            return SaveData(m_strDataFile);
        }

        public bool SaveData(string strFilePath)
        {
            try
            {
                
                // Writes UTF-16 XML with no indentation; LoadData reads the nodes by position, so
                // the element order and layout here must match it.
                XmlTextWriter writer = new XmlTextWriter(
                    strFilePath,
                    Encoding.Unicode);
                writer.WriteStartDocument();

                // Layout: Root, then Form with Left, Top, Width and Height, then Symbols with one
                // Symbol per entry holding Name and Hidden.
                writer.WriteStartElement("Root");

                writer.WriteStartElement("Form");
                writer.WriteStartElement("Left");
                writer.WriteString(Left.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Top");
                writer.WriteString(Top.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Width");
                writer.WriteString(Width.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Height");
                writer.WriteString(Height.ToString());
                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.WriteStartElement("Symbols");
                Symbol symbol = null;
                // One index walks visible then hidden symbols; example: with 3 visible and 2
                // hidden, i 0 to 2 read the visible list, 3 and 4 read hidden items 0 and 1, and 5
                // yields null and ends the loop.
                for (int i = 0; ; i++)
                {
                    if (i < m_arrSymbols.Count)
                        symbol = (Symbol)m_arrSymbols[i];
                    else if (i - m_arrSymbols.Count < m_arrHidden.Count)
                        symbol = (Symbol)m_arrHidden[i - m_arrSymbols.Count];
                    else
                        symbol = null;

                    if (symbol == null)
                        break;

                    {

                        writer.WriteStartElement("Symbol");
                        {
                            writer.WriteStartElement("Name");
                            writer.WriteString(symbol.Name);
                            writer.WriteEndElement();
                            writer.WriteStartElement("Hidden");
                            // Written as True or False, which Convert.ToBoolean reads back in
                            // LoadData.
                            writer.WriteString(symbol.Hidden.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }

                // These close Symbols and Root.
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteEndDocument();
                writer.Close();
            }
            catch
            {
                // Any failure to create or write the file is reported only as false.
                return false;
            }

            return true;
        }

        public bool LoadData()
        {
            // Reads from the current DataFile path.
            return LoadData(m_strDataFile);
        }

        public bool LoadData(string strFilePath)
        {
            try
            {
                // Reads by node position rather than by element name, so only files in SaveData's
                // exact layout restore correctly.
                XmlTextReader reader = new XmlTextReader(strFilePath);
                // No external resources are resolved and a file containing a DTD makes reading
                // throw, which the outer catch turns into false.
                reader.XmlResolver = null;
                reader.DtdProcessing = DtdProcessing.Prohibit;
                // Four reads step over the XML declaration, Root and Form onto the Left element.
                reader.Read();
                reader.Read();
                reader.Read();
                reader.Read();

                m_rectSaved = new Rectangle();
                // ReadString leaves the reader on the end tag, so each following Read moves on to
                // the next value element.
                m_rectSaved.X = Convert.ToInt32(reader.ReadString());
                reader.Read();
                m_rectSaved.Y = Convert.ToInt32(reader.ReadString());
                reader.Read();
                m_rectSaved.Width = Convert.ToInt32(reader.ReadString());
                reader.Read();
                m_rectSaved.Height = Convert.ToInt32(reader.ReadString());

                // Reads the remaining nodes; entries that fail to parse are skipped by the inner
                // catch so one bad node does not abort the load.
                while (reader.Read())
                {
                    try
                    {
                        string name = reader.ReadString();
                        reader.Read();
                        bool hidden = Convert.ToBoolean(reader.ReadString());

                        // Every restored symbol gets a tick size of 1.0, and a name already
                        // present keeps its place but has its tick size reset to 1.0; existing
                        // symbols are not cleared first.
                        Register(name, 1.0);
                        // The symbol just appended is the last visible one; if it is the only
                        // visible symbol, HideSymbol's one-tile rule leaves it shown.
                        if (hidden)
                            HideSymbol(m_arrSymbols.Count - 1);
                    }
                    catch
                    {
                    }
                }

                reader.Close();
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Formats a price for its tick size; the sign comes from the raw price and the digits from
        /// its magnitude rounded to the tick.
        /// </summary>
        public static string FormatPrice(double price, double tickSize)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            string strSign = (price < 0) ? "-" : "";
            double number = Math.Abs(RoundPrice(price, tickSize));

            // Zero is printed plainly in the current culture, with no fraction or fixed decimals.
            if (price == 0)
                return price.ToString(culture);

            // A zero tick skips all tick formats, and RoundPrice returns the price unrounded.
            if (tickSize != 0)
            {
                // Fractional ticks print whole units plus a numerator; example: 101.59375 at 1/32
                // gives fraction 0.59375 * 32 = 19, so 101 19/32, and 0.375 at 1/8 gives just 3/8.
                if (tickSize == 1.0 / 8.0)
                {
                    double dblIntegral = Math.Floor(number);
                    double dblIncr = (number - dblIntegral) / (1.0 / 8.0);
                    if (dblIntegral == 0)
                        return strSign + dblIncr.ToString(culture) + "/8";
                    return strSign + dblIntegral.ToString(culture) + ((dblIncr == 0) ? "" : " " + dblIncr.ToString(culture) + "/8");
                }
                else if (tickSize == 1.0 / 32.0)
                {
                    double dblIntegral = Math.Floor(number);
                    double dblIncr = (number - dblIntegral) / (1.0 / 32.0);
                    if (dblIntegral == 0)
                        return strSign + dblIncr.ToString(culture) + "/32";
                    // Numerators below 10 get an extra leading space so two-digit and one-digit
                    // values line up.
                    return strSign + dblIntegral.ToString(culture) + ((dblIncr == 0) ? "" : " " + ((dblIncr < 10) ? " " : "") + dblIncr.ToString(culture) + "/32");
                }
                else if (tickSize == 1.0 / 64.0)
                {
                    double dblIntegral = Math.Floor(number);
                    double dblIncr = (number - dblIntegral) / (1.0 / 64.0);
                    if (dblIntegral == 0)
                        return strSign + dblIncr.ToString(culture) + "/64";
                    return strSign + dblIntegral.ToString(culture) + ((dblIncr == 0) ? "" : " " + ((dblIncr < 10) ? " " : "") + dblIncr.ToString(culture) + "/64");
                }
                else if (tickSize == 1.0 / 128.0)
                {
                    double dblIntegral = Math.Floor(number);
                    double dblIncr = (number - dblIntegral) / (1.0 / 128.0);
                    if (dblIntegral == 0)
                        return strSign + dblIncr.ToString(culture) + "/128";
                    // For 128ths the numerator is padded to three characters, two extra spaces
                    // below 10 and one below 100.
                    return strSign + dblIntegral.ToString(culture) + ((dblIncr == 0) ? "" : " " + ((dblIncr < 100) ? " " + ((dblIncr < 10) ? " " : "") : "") + dblIncr.ToString(culture) + "/128");
                }
                else if (tickSize == 5.0 / 1000.0)
                {
                    // Known decimal ticks are matched by exact double equality; a caller's 0.005
                    // literal is the same double as 5.0 / 1000.0.
                    return strSign + number.ToString("0.000", culture);
                }
                else if (tickSize == 25.0 / 1000.0)
                {
                    return strSign + number.ToString("0.000", culture);
                }
                else if (tickSize == 1.0 / 1000.0)
                {
                    return strSign + number.ToString("0.000", culture);
                }
                else if (tickSize == 1.0 / 100.0)
                {
                    return strSign + number.ToString("0.00", culture);
                }
                else if (tickSize == 1.0 / 4.0)
                {
                    return strSign + number.ToString("0.00", culture);
                }
                else if (tickSize == 1.0 / 2.0)
                {
                    return strSign + number.ToString("0.0", culture);
                }
                else if (tickSize < 0.000001)
                {
                    // Other ticks pick decimals from thresholds; example: a 0.0005 tick is the
                    // first below 0.001, so four decimals are shown.
                    return strSign + number.ToString("0.0000000", culture);
                }
                else if (tickSize < 0.00001)
                {
                    return strSign + number.ToString("0.000000", culture);
                }
                else if (tickSize < 0.0001)
                {
                    return strSign + number.ToString("0.00000", culture);
                }
                else if (tickSize < 0.001)
                {
                    return strSign + number.ToString("0.0000", culture);
                }
                else if (tickSize < 0.01)
                {
                    return strSign + number.ToString("0.000", culture);
                }
                else if (tickSize < 0.1)
                {
                    return strSign + number.ToString("0.00", culture);
                }
                else if (tickSize < 1.0)
                {
                    return strSign + number.ToString("0.0", culture);
                }
            }

            // Ticks of 1.0 or more, or zero, print the number without a fixed format.
            return strSign + number.ToString(culture);
        }

        /// <summary>
        /// Rounds the magnitude to the nearest multiple of increment, then reapplies the sign so
        /// rounding is symmetric about zero; example: 10.37 at 0.25 gives 41.48, then 41, then
        /// 10.25, and -10.37 gives -10.25.
        /// </summary>
        public static double RoundPrice(double price, double increment)
        {
            // A zero increment would divide by zero, so the price is returned unchanged.
            if (increment == 0)
                return price;
            int sign = (price < 0) ? -1 : 1;
            // Math.Round without a mode rounds halves to even, so 10.125 at 0.25 gives 40.5, then
            // 40, then 10.0; the outer round to 7 places removes binary residue from the
            // multiplication.
            return sign * Math.Round(Math.Round(Math.Abs(price) / increment) * increment, 7);
        }
    }
}
