/*
 * Connects the object held in impl (an MTPImpl) to a NinjaTrader chart indicator. The first
 * OnBarUpdate builds impl from the property values, and from bar 21 on each update is passed to
 * impl.OnBarUpdate. The IBarSeries methods below read bar data and draw triangles, texts, lines
 * and rectangles on a shared PlotObjects layer that Plot paints. In chart mode, toolbar buttons
 * and context-menu items pick a ClickMode, and chart clicks collect in clickPoints. Once enough
 * clicks are held, they are replayed to impl as button down/up pairs. Valid signals are tracked in
 * signidDict, and filled ones that are removed are redrawn as history markers.
 */
#region Using declarations
using System;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Xml.Serialization;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// BraraRen indicator
	/// </summary>
	[Description("BraraRen")]
	[Gui.Design.DisplayName("BraraRen")]
    public class MTP : Indicator, IBarSeries, IndicatorHosting.IIndicatorHost
	{
        /// <summary>
        /// Backs BraraRenLicense. That property always reads Select, and setting it to View opens
        /// the license window.
        /// </summary>
        public enum LicenseMode { Select, View };

#region variable decleration
        /// <summary>
        /// Most of these settings reach impl only through the init2 call on the first OnBarUpdate.
        /// FontSize and SignalAlertSound are also read directly by the drawing and alert methods
        /// here.
        /// </summary>
        private double _dblAccountSize = 0;
        private double _dblPercentRisk = 0;
        private int _QTY = 1;
        private bool _DisplayRev = true;
        private bool _DisplayMjrSetup = false;
        private bool _DisplayIntSetup = true;
        private bool _DispMjrTrend = false;
        private bool _DispIntTrend = false;
        private bool _DispMnrTrend = false;
        private bool _DisplayTS4 = true;
        private bool _DisplayHistoty = true;
        private bool _STFFilter = false;
        private double _minRRRatio = 2.0;
        private int _barWaitForFill = 2;
        private double _dblCommision = 0;
        private bool _Alert = true;
        /// <summary>
        /// Sound file names. Alert_playSound limits the SignalAlertSound file to once per bar,
        /// while other files skip that check.
        /// </summary>
        private string _AlertSound = "New.wav";
        private string _AlertSound2 = "Buzz.wav";
        private bool _ABC = true;
        private bool _ABCwpt = true;
        private int _FontSize = 12;
        private bool _RetraceLimit = true;
        private bool _BarLimit = true;
        private bool _BarCondition = true;
        private string _currencySymbol = "$";
        private int _priceTgtPrecision = 2;
        /// <summary>
        /// Decision point colour. It is saved through DPcolorSerialize, because the DPcolor
        /// property itself carries XmlIgnore.
        /// </summary>
        private Color dpc = Color.Green;

        /// <summary>
        /// Index of the newest bar seen by OnBarUpdate. HandleClick clamps clicks to it, and the
        /// Process methods hold Bars.CurrentBar at it while replaying clicks.
        /// </summary>
        internal int lastBar;
        /// <summary>
        /// Report fragments keyed by name, filled through HtmlReportAdd and rendered into the
        /// template by RRHTMLText and ShowRRReport. Dictionary.Add throws on a repeated key, so the
        /// dictionary has to be cleared before the same keys are added again.
        /// </summary>
        private Dictionary<string, string> HtmlReports = new Dictionary<String, String>();
        /// <summary>
        /// Clicks gathered for the current ClickMode. ProcessRR needs exactly three of them, while
        /// ProcessWPT and ProcessDP need exactly one.
        /// </summary>
        internal List<ChartClick> clickPoints = new List<ChartClick>();
        /// <summary>
        /// Valid signals that are currently drawn, keyed by their "TEXT:"-prefixed tag. DrawSignal
        /// adds entries here, and RemoveText moves filled ones into histSignidDict.
        /// </summary>
        private Dictionary<string, SignalInfo> signidDict = new Dictionary<string, SignalInfo>();
        /// <summary>
        /// Filled signals removed during the current update, keyed by tag. The dictionary is
        /// cleared at the start of every OnBarUpdate and drawn as green triangles at its end.
        /// </summary>
        private Dictionary<string, SignalInfo> histSignidDict = new Dictionary<string, SignalInfo>();

        /// <summary>
        /// XmlIgnore keeps the impl object out of the saved indicator settings.
        /// </summary>
        [XmlIgnore()]
        public MTPImpl impl;

        private string templateFileName = "MTPRRTemplate.htm";
#endregion

#region toolbar 
        [Browsable(false)]
        public string TemplateFileName
        {
            get { return templateFileName; }
            set { templateFileName = value; }
        }

        /// <summary>
        /// Joins userFolder (the bin\Final folder under the user data directory) with the template
        /// file name. RRHTMLText and ShowRRReport both read this path.
        /// </summary>
        [Browsable(false)]
        public string TemplateFilePath { get { return userFolder + templateFileName; } }

        [Browsable(false)]
        public string SoundFilePath { get { return Core.UserDataDir + "\\sounds\\"; } }  // source path for sound files

        /// <summary>
        /// Renders HtmlReports into the template on every read; the result is not cached.
        /// </summary>
        [Browsable(false)]
        public string RRHTMLText { get { return HTMLReport.GetHTMLText(HtmlReports, TemplateFilePath); } }

        /// <summary>
        /// The platform toolbar, found by name in AddControls. It stays null when no child control
        /// is named tsrTool, and in that case none of the buttons are created.
        /// </summary>
        private ToolStrip m_ControlStrip = null;

        private ToolStripButton m_biWPT;
        private ToolStripButton m_biDP;
        private ToolStripButton m_biRR;
        private ToolStripButton m_biClear;
        private ToolStripSeparator m_biMTPsep;

        /// <summary>
        /// What a chart click currently means. The toolbar and menu handlers set it, and it returns
        /// to None after a click set is processed.
        /// </summary>
        internal ClickMode clickMode;
        private string userFolder = Core.UserDataDir + "\\bin\\Final\\";

        /// <summary>
        /// Runs only while m_ControlStrip is still null. Items with the same names left by an
        /// earlier instance are removed first, so reloading the indicator does not stack duplicate
        /// buttons. Layout is suspended on both the strip and the chart while items are added and
        /// configured, then resumed and laid out once.
        /// </summary>
        private void AddControls()
        {
            if (m_ControlStrip == null)
            {
                // Searches only the chart's direct child controls, and the first one named tsrTool
                // is taken as the toolbar.
                IEnumerator enumer = ChartControl.Controls.GetEnumerator();
                while (enumer.MoveNext())
                {
                    Control c = (Control)enumer.Current;
                    if (c.Name == "tsrTool")
                    {
                        m_ControlStrip = (ToolStrip)c;
                        break;
                    }
                }

                if (m_ControlStrip != null)
                {

                    m_biWPT = new ToolStripButton();
                    m_biDP = new ToolStripButton();
                    m_biRR = new ToolStripButton();
                    m_biClear = new ToolStripButton();
                    m_biMTPsep = new ToolStripSeparator();

                    m_ControlStrip.SuspendLayout();
                    ChartControl.SuspendLayout();

                    // Matches are collected first and removed afterwards, because changing Items
                    // inside its own foreach would invalidate the enumerator.
                    List<ToolStripItem> toBeRemoved = new List<ToolStripItem>();
                    foreach (ToolStripItem item in m_ControlStrip.Items)
                    {
                        if (item.Name == "MTP_Clear" || item.Name == "MTP_RR" || item.Name == "MTP_WPT" || item.Name == "MTP_DP" || item.Name == "MTPStripSeparator")
                            toBeRemoved.Add(item);
                    }
                    foreach (ToolStripItem item in toBeRemoved)
                    {
                        m_ControlStrip.Items.Remove(item);
                        this.Print("item already exists, will Remove " + item.Name);
                    }

                    // The separator goes first and the buttons follow, so they appear in this
                    // order after the existing toolbar items.
                    m_ControlStrip.Items.AddRange(new ToolStripItem[] { 
                        m_biMTPsep,
                        m_biWPT,
                        m_biRR,
                        m_biDP,
                        m_biClear
                        });

                    m_biWPT.CheckOnClick = true;
                    m_biWPT.Checked = false;
                    m_biWPT.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    m_biWPT.ImageTransparentColor = Color.Magenta;
                    m_biWPT.Name = "MTP_WPT";
                    m_biWPT.Size = new System.Drawing.Size(23, 22);
                    m_biWPT.Text = "Analysis";
                    // Analysis and Decision Point react to CheckedChanged, while Risk/Reward
                    // reacts to Click. Unchecking a button in code, as ResetRRButtons does, raises
                    // CheckedChanged but not Click.
                    m_biWPT.CheckedChanged += new EventHandler(OnWPT);

                    m_biRR.CheckOnClick = true;
                    m_biRR.Checked = false;
                    m_biRR.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    m_biRR.ImageTransparentColor = Color.Magenta;
                    m_biRR.Name = "MTP_RR";
                    m_biRR.Size = new System.Drawing.Size(23, 22);
                    m_biRR.Text = "Risk/Reward";
                    m_biRR.Click += new EventHandler(OnRiskReward);

                    m_biDP.CheckOnClick = true;
                    m_biDP.Checked = false;
                    m_biDP.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    m_biDP.ImageTransparentColor = Color.Magenta;
                    m_biDP.Name = "MTP_DP";
                    m_biDP.Size = new System.Drawing.Size(23, 22);
                    m_biDP.Text = "Decision Point";
                    m_biDP.CheckedChanged += new EventHandler(OnDP);

                    // Clear has no CheckOnClick, so it acts as a plain push button and never stays
                    // pressed.
                    m_biClear.DisplayStyle = ToolStripItemDisplayStyle.Text;
                    m_biClear.Text = "Clear";
                    m_biClear.ImageTransparentColor = Color.Magenta;
                    m_biClear.Name = "MTP_Clear";
                    m_biClear.Size = new System.Drawing.Size(23, 22);
                    m_biClear.Click += new EventHandler(OnClear2);

                    m_biMTPsep.Name = "MTPStripSeparator";
                    m_biMTPsep.Size = new System.Drawing.Size(6, 25);

                    m_ControlStrip.ResumeLayout(false);
                    m_ControlStrip.PerformLayout();
                    ChartControl.ResumeLayout(false);
                    ChartControl.PerformLayout();
                }
            }

        }

        public void OnRiskRewardReportMenu(System.Object sender, System.EventArgs e)
        {
            ShowRRReport();
        }

        /// <summary>
        /// Builds a new report window from the current HtmlReports and template path each time.
        /// </summary>
        private void ShowRRReport()
        {
            HTMLReport report = new HTMLReport(HtmlReports, TemplateFilePath);
            report.Show();
        }

#endregion

#region  IBarSeries interface

// interface implementations and helpers
        public void SetSolraRia()
        {
            solraRiaMode = true;
        }

        /// <summary>
        /// Turns the engine-side bar numbers into barsAgo indexes. For example, -1 maps to 0 (the
        /// current bar) and -4 maps to 3. The price getters and most Draw methods go through this
        /// conversion.
        /// </summary>
        private int ConvertBarNo(int barFromCurrent)
        {
            return -barFromCurrent - 1;
        }

        public void HtmlReportClear()
        {
            HtmlReports.Clear();
        }

        public void HtmlReportAdd(string key, string msg)
        {
            HtmlReports.Add(key, msg);
        }

        /// <summary>
        /// Context-menu version of the Risk/Reward button. It flips that button, unchecks the other
        /// two and sets RiskReward mode. Because it changes Checked rather than raising Click,
        /// OnRiskReward does not run and clickPoints is not cleared.
        /// </summary>
        public void OnRiskRewardMenu(System.Object sender, System.EventArgs e)
        {
            m_biRR.Checked = !m_biRR.Checked;
            m_biWPT.Checked = false;
            m_biDP.Checked = false;
            clickMode = ClickMode.RiskReward;
        }

        /// <summary>
        /// Acts only when the click left the button checked. Clearing clickPoints starts a fresh
        /// three-click set, and unchecking the other buttons keeps one mode active at a time.
        /// </summary>
        public void OnRiskReward(System.Object sender, System.EventArgs e)
        {
            if (m_biRR.Checked)
            {
                clickPoints.Clear();
                clickMode = ClickMode.RiskReward;
                m_biWPT.Checked = false;
                m_biDP.Checked = false;;
            }
        }

        /// <summary>
        /// Runs the decision point action at once on the single stored click, for example the last
        /// plain chart click made in None mode. With any other count, ProcessDP only prints an
        /// error.
        /// </summary>
        public void OnDPMenu(System.Object sender, System.EventArgs e)
        {
            this.ProcessDP(); ;
        }

        /// <summary>
        /// Same as OnDPMenu, but for the analysis action, using the single stored click.
        /// </summary>
        public void OnWPTMenu(System.Object sender, System.EventArgs e)
        {
            this.ProcessWPT(); ;
        }

        /// <summary>
        /// Replays three stored clicks to impl. The order is fixed: BN_RRsw(100) and onLButtonUp(0,
        /// 0) come first, then each click becomes a down/up pair through OnMouseEvent.
        /// Bars.CurrentBar is held at lastBar during the replay and restored afterwards. Each click
        /// is sent as BarNo - CurrentBar; for example, if CurrentBar reads 500, a click stored as
        /// bar 497 is sent as -3.
        /// </summary>
        public void ProcessRR()
        {
            if (clickPoints.Count == 3)
            {
                impl.BN_RRsw(100);
                impl.onLButtonUp(0, 0);

                int tempBar = Bars.CurrentBar;
                Bars.CurrentBar = lastBar;

                OnMouseEvent(clickPoints[0].BarNo - CurrentBar, clickPoints[0].Price);
                OnMouseEvent(clickPoints[1].BarNo - CurrentBar, clickPoints[1].Price);
                OnMouseEvent(clickPoints[2].BarNo - CurrentBar, clickPoints[2].Price);
                Bars.CurrentBar = tempBar;

                // Leaves the mode and buttons idle after a successful replay. clickPoints itself
                // is not cleared here.
                clickMode = ClickMode.None;
                ResetRRButtons();
                return;
            }

            // Reached with any count other than three. Nothing is sent to impl and the mode stays
            // as it was.
            Print(String.Format("Error in ProcessRR clicks count : {0}", clickPoints.Count));

        }

        /// <summary>
        /// Same replay pattern as ProcessRR, using one click after BN_DPsw(100).
        /// </summary>
        public void ProcessDP()
        {
            if (clickPoints.Count == 1)
            {
                impl.BN_DPsw(100);
                impl.onLButtonUp(0, 0);

                int tempBar = Bars.CurrentBar;
                Bars.CurrentBar = lastBar;
                OnMouseEvent(clickPoints[0].BarNo - CurrentBar, clickPoints[0].Price);
                Bars.CurrentBar = tempBar;

                clickMode = ClickMode.None;
                ResetRRButtons();
                return;
            }

            Print(String.Format("Error in ProcessDP clicks count : {0}", clickPoints.Count));
        }

        public void ClearRRReport()
        {
            HtmlReports.Clear();
        }

        /// <summary>
        /// Same one-click replay after BN_WPTsw(100). HtmlReports is cleared first, so any keys
        /// added through HtmlReportAdd afterwards start from an empty dictionary.
        /// </summary>
        public void ProcessWPT()
        {
            if (clickPoints.Count == 1)
            {
                ClearRRReport();
                impl.BN_WPTsw(100);
                impl.onLButtonUp(0, 0);

                int tempBar = Bars.CurrentBar;
                Bars.CurrentBar = lastBar;
                OnMouseEvent(clickPoints[0].BarNo - CurrentBar, clickPoints[0].Price);
                Bars.CurrentBar = tempBar;

                clickMode = ClickMode.None;
                ResetRRButtons();
                return;
            }

            Print(String.Format("Error in ProcessWPT clicks count : {0}", clickPoints.Count));
        }

        /// <summary>
        /// Entering analysis mode clears stale points and unchecks the other buttons. Their
        /// CheckedChanged handlers then see Checked as false and do nothing, so the handlers do not
        /// call each other in a loop.
        /// </summary>
        public void OnWPT(System.Object sender, System.EventArgs e)
        {
            if (m_biWPT.Checked)
            {
                clickPoints.Clear();
                clickMode = ClickMode.Wpt;
                m_biRR.Checked = false;
                m_biDP.Checked = false;
            }
        }

        /// <summary>
        /// Decision point counterpart of OnWPT, with the same clearing and mutual unchecking.
        /// </summary>
        public void OnDP(System.Object sender, System.EventArgs e)
        {
            if (m_biDP.Checked)
            {
                clickPoints.Clear();
                clickMode = ClickMode.DecisionPoint;
                m_biRR.Checked = false;
                m_biWPT.Checked = false;
            }
        }

        public void OnClearMenu(System.Object sender, System.EventArgs e)
        {
            ProcessClear();
        }

        /// <summary>
        /// The toolbar version also invalidates the chart panel, which forces a repaint right after
        /// the clear calls.
        /// </summary>
        public void OnClear2(System.Object sender, System.EventArgs e)
        {
            ProcessClear();
            this.ChartControl.ChartPanel.Invalidate();
        }

        /// <summary>
        /// Unchecks the buttons first, then calls impl's three clear methods in a fixed order: RR,
        /// WPT, DP.
        /// </summary>
        public void ProcessClear()
        {
            ResetRRButtons();
            impl.BN_RRclr(100);
            impl.BN_WPTclr(100);
            impl.BN_DPclr(100);
        }


        private void ResetRRButtons()
        {
            // The buttons exist only once AddControls has found the toolstrip. Without that check
            // this method would fail in solraRiaMode.
            if (m_biWPT != null)
            {
                m_biWPT.Checked = false;
                m_biDP.Checked = false;
                m_biRR.Checked = false;
                clickMode = ClickMode.None;
            }
        }

#endregion

#region Indicator Methoed Impl
		///<summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		///</summary>
		protected override void Initialize()
		{
			// Only the plot and flags are set here. Everything that needs Bars, the instrument or
			// ChartControl waits for the first OnBarUpdate, which a false indInitialized triggers.
			indInitialized = false;

			// A single orange line plot; Overlay puts the indicator on the price panel.
			Add(new Plot(Color.Orange, PlotStyle.Line, "BraraRen" ));
			Overlay				= true;
            // With CalculateOnBarClose set, OnBarUpdate runs once per closed bar rather than on
            // every tick.
            CalculateOnBarClose = true;
            indPlotObject = null;
		}

		public void saveLog( string msg ) 
		{
			DateTime t;

			// Before the first bar is processed, CurrentBar is negative and Time[0] cannot be
			// read, so the clock time is used instead.
			if( CurrentBar >= 0 )
				t = Time[0];
			else
				t = DateTime.Now;

			string.Format("{0},{1}", t.ToString( "yyyy.MM.dd HH:mm:ss" ), msg);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
            // Recorded before anything else, so clicks and click replays between updates use the
            // newest bar.
            lastBar = CurrentBar;
            // Cleared on every update, so only signals removed or redrawn during this update
            // become history markers below.
            histSignidDict.Clear();

            if (!indInitialized)
			{
                // Money value of one tick; for example, PointValue 50 and TickSize 0.25 give 12.5.
                // A nonzero OverrideTickValue replaces it outright.
                double pv = Bars.Instrument.MasterInstrument.PointValue * TickSize;
                if (OverrideTickValue != 0)
                    pv = OverrideTickValue;

                // impl is built, initialized and then configured by init2. init2's arguments are
                // positional, so their order must match its parameter list exactly.
                impl = new MTPImpl( this );
                impl.initialize();
                impl.init2(AccountSize, PercentRisk, TickSize, Commision, TickQty, pv, DisplayRev,
                            DisplayMjrTrend, DisplayIntTrend, DisplayMnrTrend, DisplayIntSetup, DisplayMjrSetup, _STFFilter,
                            DisplayTS4, SignalAlert, SignalAlertSound, NoPivSound, ABC, ABCwpt, FontSize, RetraceLimit, BarLimit,
                            BarConditions, CurrencySymbol, PriceTgtPrecision, DPcolor,
							FilterSTF, FilterTwoPlusTwo,FilterRR,MinRRRatio, BarWaitForFill );

				// Log file path for each instrument and period, in the log folder under the user
				// data directory.
				impl.indicatorNote = String.Format( Core.UserDataDir + "\\log\\Chart_{0}_{1}.txt" , Bars.Instrument.FullName, Bars.Period.ToString() );
				// The DebugLogging and UpdateSignalOnBarClose settings are handed over through
				// isReady and isInitialized. How those fields are used is decided inside MTPImpl.
				impl.isReady = DebugLogging;
				impl.isInitialized = UpdateSignalOnBarClose;

                // Created before any drawing call, because every Draw and Remove method here
                // writes through indPlotObject.
                indPlotObject = new PlotObjects(this, ChartControl);

                // Chart mode adds toolbar buttons, context-menu items and a mouse handler. In
                // solraRiaMode all of that UI is skipped, and tracking is switched on instead.
                if (!solraRiaMode)
                {
                    // init UI buttons
                    AddControls();

                    // Add menu items to Chart Right click Menu
                    RemoveMenuItems();
                    AddMenuItem(0, "Risk Reward Report", new EventHandler(OnRiskRewardReportMenu));
                    AddMenuItem(1, "Analysis", new EventHandler(OnWPTMenu));
                    AddMenuItem(2, "Decision Point", new EventHandler(OnDPMenu));
                    AddMenuItem(3, "Clear All", new EventHandler(OnClearMenu));
                    AddMenuItem(4, "-", null);

                    // add chart mouse click handler event
                    this.ChartControl.ChartPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(OnChartPanelClick);
                }
                else
                {
                    indPlotObject.IsTracking = true; // the platform reads the objects through the plot object
                }

				// Set before ClearObjects so this block runs only once; OnTermination resets it.
				indInitialized = true;
				// Clears all existing objects from the plot object once the setup above is done.
				indPlotObject.ClearObjects();
			}
            
            indPlotObject.SetBar(CurrentBar); // check if current bar changed, if so, clear the indicator and the plotobjects

            // Each bar starts gray, and a later SetPriceBarColor call during this update overrides
            // it.
            this.BarColor = Color.Gray;

            bool bHistorical = true;
			// Only in solraRiaMode does the real Historical flag reach the engine. On a chart every
			// bar is passed as historical.
			if( solraRiaMode == true )
			{
				bHistorical = this.Historical;
			}
			else
			{
				bHistorical = true;
			}

			// impl runs only from bar 21 on. For example, CurrentBar 20 is skipped and 21 is
			// processed.
			if (CurrentBar > 20)
				impl.OnBarUpdate( CurrentBar, bHistorical );

            // When history display is off, collected history entries are not drawn and are dropped
            // at the next update.
            if (DisplayHistroySignals == false)
                return;

            foreach (SignalInfo info in histSignidDict.Values)
            {
                // Converts the stored absolute bar to barsAgo; for example, CurrentBar 300 and
                // barNo 297 give 3. The tag is built from the bar number, so two entries on the
                // same bar share one tag.
                int tobarsago = CurrentBar - info.barNo;
                PlotObjects.TriangleMarkerObject obj = (PlotObjects.TriangleMarkerObject) indPlotObject.AddTriangle("HISTORY:" + info.barNo.ToString(), tobarsago, info.top ? Low[tobarsago] : High[tobarsago], Color.Green, null, info.top);
                // DP(c) markers point the other way, matching the flip DrawSignal applies to the
                // same name.
                if (info.name == "DP(c)")
                {
                    obj.PointsUp = !info.top;
                }
                obj.IsHollow = false;
                obj.StackOffset = 4;
            }
		}

		/// <summary>
		/// Maps a pixel x to a bar index through the platform, for chart clicks.
		/// </summary>
		public int GetBar( int x )
		{
			return GetBarIdxByX( x );
		}

		/// <summary>
		/// Called to free up resouces (release DLL's, etc)
		/// </summary>
		protected override void OnTermination()
		{
			// Undoes only what the first OnBarUpdate set up, and only in chart mode, because
			// solraRiaMode added no UI.
			if( indInitialized == true )
			{
                if (!solraRiaMode)
                {
                    RemoveMenuItems();

                    // A new delegate for the same instance method compares equal to the one that
                    // was added, so this removes the handler registered at initialization.
                    this.ChartControl.ChartPanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(OnChartPanelClick);
                    // The buttons exist only when the toolbar was found. Setting m_ControlStrip to
                    // null lets a later AddControls search for the toolbar again.
                    if (m_ControlStrip != null && ChartControl != null)
                    {
                        m_biWPT.CheckedChanged -= new EventHandler(OnWPT);
                        m_biDP.CheckedChanged -= new EventHandler(OnDP);
                        m_biRR.Click -= new EventHandler(OnRiskReward);
                        m_biClear.Click -= new EventHandler(OnClear2);
                        m_ControlStrip.Items.Remove(m_biWPT);
                        m_ControlStrip.Items.Remove(m_biRR);
                        m_ControlStrip.Items.Remove(m_biDP);
                        m_ControlStrip.Items.Remove(m_biClear);
                        m_ControlStrip.Items.Remove(m_biMTPsep);
                        m_ControlStrip = null;
                    }
                }
				indInitialized = false;
			}
		}

        private void OnChartPanelClick(object sender, System.Windows.Forms.MouseEventArgs mouseEventArg)
        {
            // Converts the pixel position to a bar and price, using the scale saved by the last
            // Plot, and marks the click as coming from the chart.
            this.HandleClick(GetBar(mouseEventArg.X), GetValueByY(mouseEventArg.Y), true);
        }

        public void ClearMouseClicks()
        {
            clickPoints.Clear();
        }

        /// <summary>
        /// Entry point for clicks given as a bar and price rather than pixels. Passing fromChart as
        /// false keeps earlier points even in None mode.
        /// </summary>
        public void SetMouseClick(int barNo, double price)
        {
            this.HandleClick(barNo, price, false);
        }

		/// <summary>
		/// String-driven version of the toolbar. Each action runs only when the right number of
		/// points is held: three for RR, one for WPT and DP. clickPoints is cleared after every op,
		/// including unknown strings, so the next action needs a new set of clicks.
		/// </summary>
		public void ButtonOp( string op )
		{
            indPlotObject.SetBar(CurrentBar); // check if current bar changed, if so, clear the indicator and the plotobjects

			if( op == "RR")
			{
				if( clickPoints.Count == 3 )
					ProcessRR();
			}
            else if (op == "RRREPORT")
            {
                ShowRRReport();
            }
			else if( op == "WPT")
			{
				if( clickPoints.Count == 1 )
					ProcessWPT();
			}
			else if( op == "DP")
			{
				if( clickPoints.Count == 1 )
					ProcessDP();
			}
			else if( op == "CLEAR")
			{
				ProcessClear();
			}

			clickPoints.Clear();
		}

		/// <summary>
		/// One stored click. BarNo is an absolute bar index, already reduced by one in HandleClick,
		/// and Price is the chart value.
		/// </summary>
		internal class ChartClick
		{
			internal int BarNo;
			internal double Price;
			internal ChartClick( int barNo, double price )
			{
				this.BarNo = barNo;
				this.Price = price;
			}
		}

        /// <summary>
        /// A drawn signal. top holds the arrowUp value passed to DrawSignal, barNo is the absolute
        /// bar, and filled records whether RemoveText or the caller marked it filled.
        /// </summary>
        public class SignalInfo
        {
            public bool top;
            public string name;
            public int barNo;
            public bool filled;

            public SignalInfo(bool top, string name, int barNo, bool filled)
            {
                this.top = top;
                this.name = name;
                this.barNo = barNo;
                this.filled = filled;
            }
        }

        /// <summary>
        /// A horizontal line at one price between two bars, with a boxed text label at its start.
        /// The text's horizontal alignment comes from textAlignment through format. Vertical
        /// placement uses the alignment field, which starts as Center whatever textAlignment is.
        /// </summary>
        internal class TextLabelPlot : PlotObjects.LineObject
        {
            private string text;
            internal Font font;
            private Color textColor;
            private StringFormat format;
            private int padding;
            private SolidBrush textBrush;
            private SolidBrush fillBrush;
            internal StringAlignment alignment;

            internal TextLabelPlot(string tag, string text, Font font, StringAlignment textAlignment, int toBarsAgo, int fromBarsAgo, double price, Color textColor, Color lineColor, Color fillColor, int width)
                : base(tag, fromBarsAgo, price, toBarsAgo, price, lineColor, DashStyle.Solid, width)
            {
                this.text = text;
                this.font = font;
                this.textColor = textColor;
                // The fill brush is made here, but the text brush only in Create, so Create must
                // run before DoPlot draws any text.
                fillBrush = new SolidBrush(fillColor);
                format = new StringFormat();
                format.Alignment = textAlignment;
                alignment = StringAlignment.Center;
                UseBarIndex = true;
                padding = 2;
            }

            /// <summary>
            /// Top of the text relative to the line. With a font height of 14 and PixelY 100,
            /// Center gives 93, Far gives 86 and Near gives 100, so Far places the text above the
            /// line.
            /// </summary>
            private int GetTextTop()
            {
                if (alignment == StringAlignment.Center)
                    return PixelY - (int)(font.GetHeight() / 2f);
                if (alignment == StringAlignment.Far)
                    return PixelY - (int)font.GetHeight();
                return PixelY;
            }

            internal RectangleF GetTextBounds(ChartControl chartControl)
            {
                GraphicsPath path = new GraphicsPath();
                // Measures the text as a path placed at the same point DrawString uses, so the box
                // and the text line up.
                path.AddString(text, font.FontFamily, (int)font.Style, font.GetHeight(), new Point(PixelX, GetTextTop()), format);
                // For example, path bounds at Y 93 with height 14, padding 2 and pen width 1 give
                // a box starting at Y 90 with height 18.
                RectangleF pathBounds = path.GetBounds();
                // The box is widened vertically by the padding on both sides. Its top is raised by
                // the padding plus the LinePen width as well.
                return new RectangleF(pathBounds.X, pathBounds.Y - padding - LinePen.Width, pathBounds.Width, pathBounds.Height + 2 * padding);
            }

            internal override void Create()
            {
                base.Create();
                textBrush = new SolidBrush(textColor);
            }

            /// <summary>
            /// Paints in layers: fill, border, text, and then the line from PixelX to EndX at
            /// PixelY, so the line is drawn over the box.
            /// </summary>
            internal override void DoPlot(Graphics graphics)
            {
                RectangleF box = GetTextBounds(Owner.Chart);
                // The bounds already include PixelX and PixelY through GetTextTop.
                if (fillBrush != null)
                {
                    graphics.FillRectangle(fillBrush, (int)box.X, (int)box.Y, (int)box.Width, (int)box.Height);
                }
                // The border is skipped when the pen width is zero or the pen colour is empty.
                if (LinePen.Width > 0f && LinePen.Color != Color.Empty)
                {
                    graphics.DrawRectangle(LinePen, (int)box.X, (int)box.Y, (int)box.Width, (int)box.Height);
                }
                graphics.DrawString(text, font, textBrush, PixelX, GetTextTop(), format);
                graphics.DrawLine(LinePen, PixelX, PixelY, EndX, PixelY);
            }
        }

        /// <summary>
        /// What the next chart click means. In None, a click just replaces the stored point and
        /// resets the buttons.
        /// </summary>
        internal enum ClickMode
		{
            None,
            Wpt,
            RiskReward,
            DecisionPoint
		}

        /// <summary>
        /// Stores a click and dispatches by mode. In None mode, a chart click first clears older
        /// points, so exactly one point remains for the menu's Analysis and Decision Point items.
        /// RiskReward waits for three points, while Wpt and DecisionPoint process the click
        /// immediately.
        /// </summary>
        private void HandleClick(int x, double y, bool fromChart)
		{
            log("before click: {0} {1}", x, this.lastBar);
            if (this.clickMode == ClickMode.None && fromChart)
            {
                clickPoints.Clear();
            }

            x = Math.Min(x, lastBar);

            if (x <= lastBar)
			{
                // The bar is clamped to lastBar and stored one lower. For example, with lastBar
                // 500 a click on bar 501 becomes 500 and is stored as 499.
                clickPoints.Add(new ChartClick(x-1, y));

                if (clickMode == ClickMode.RiskReward)
                {
                    if (clickPoints.Count >= 3)
                        ProcessRR();
                }
                else if (clickMode == ClickMode.Wpt)
                    ProcessWPT();
                else if (clickMode == ClickMode.DecisionPoint)
                    ProcessDP();
                else
                {
                    // A click outside any mode also unchecks all the buttons.
                    ResetRRButtons();
                }
			}
		}

		/// <summary>
		/// Inverts the vertical scale from the last Plot: the bottom edge maps to minValue and the
		/// top to maxValue. With bounds Y 0, height 400, min 100, max 200 and MaxMinusMin giving
		/// 100, y 100 gives (400-100)*100/400+100 = 175.
		/// </summary>
		public double GetValueByY( int y )
		{
			return ( plotBounds.Y + plotBounds.Height - y ) * ChartControl.MaxMinusMin( maxValue, minValue ) / plotBounds.Height + minValue;
		}

		/// <summary>
		/// Scale of the last Plot call, kept for GetValueByY.
		/// </summary>
		internal double maxValue;
		internal double minValue;
		internal Rectangle plotBounds;

		/// <summary>
		/// Draws the line indicator.
        /// </summary>
		// draw operations
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
            // Draws the base plot, then every plot object, then records the scale. Clicks
            // converted later therefore use the last painted scale.
            base.Plot(graphics, bounds, min, max);

            // draw all objects 
            if (indPlotObject != null)
            {
                indPlotObject.Plot(graphics, bounds, min, max);
            }

            minValue = min;
			maxValue = max;
			this.plotBounds = bounds;
		}

		// misc operation
		public void debugPrintln( string str )
		{
			this.saveLog( string.Format( "DEBUG,{0}", str ) );
		}

        /// <summary>
        /// Removes a "TEXT:"-tagged object and decides whether its signal goes to history. An
        /// unfilled signal drawn on the previous bar is checked once against the current bar: a
        /// non-top signal fills when Low[0] &lt; Low[1], and a top one when High[0] &gt; High[1].
        /// Only filled signals enter histSignidDict. Dictionary.Add throws if the tag is already
        /// there during this update.
        /// </summary>
        public void RemoveText(string strVal)
        {
            string tag = "TEXT:" + strVal;
            indPlotObject.RemoveByTag(tag);

            if (signidDict.ContainsKey(tag))
            {
                SignalInfo info = signidDict[tag];
                signidDict.Remove(tag);
                // For example, with CurrentBar 301 and barNo 300, a Low[0] of 99.5 below a Low[1]
                // of 100 marks a non-top signal filled.
                if (!info.filled && info.barNo == CurrentBar - 1)
                {
                    if (!info.top)
                    {
                        if (Low[0] < Low[1])
                        {
                            info.filled = true;
                        }
                    }
                    else
                    {
                        if (High[0] > High[1])
                            info.filled = true;
                    }
                }
                if (info.filled)
                    histSignidDict.Add(tag, info);
            }
        }

		public void RemoveRectangle( string str )
		{
            // Uses the same "LINE:" prefix as DrawRectangle and DrawLine, so RemoveRectangle and
            // RemoveLine each remove either kind of object.
            indPlotObject.RemoveByTag("LINE:" + str);
        }
	
		public void RemoveLine( string str )
		{
            indPlotObject.RemoveByTag("LINE:" + str);
         }
	
		public string GetSymbol()
		{
			return Bars.Instrument.FullName;
		}

		public string GetInterval()
		{
			return Bars.Period.ToString();
		}

        public double RoundPrice(double price)
        {
            return Bars.Instrument.MasterInstrument.Round2TickSize(price);
        }

        public string FormatPrice(double price)
        {
            return Bars.Instrument.MasterInstrument.FormatPrice(price);
        }

        public void RemoveLineText(string textID)
		{
            // Removes both objects made by DrawLineText: the label and the line.
            indPlotObject.RemoveByTag("TEXT_LINE:" + textID);
            indPlotObject.RemoveByTag("LINE_TEXT:" + textID);
		}

        /// <summary>
        /// Draws a blue label and a blue line between the same two converted bars at one price. The
        /// label is aligned Far both horizontally and vertically. In solraRiaMode, StartBar is
        /// moved to EndBar, so the label sits at the line's end.
        /// </summary>
        public void DrawLineText(string textID, int fromBarNo, int toBarNo, double price, string str)
        {
            // A new Font is made on each call, using the current FontSize.
            Font tfont = new Font("Arial", FontSize);
            StringAlignment t = StringAlignment.Far;
		    PlotObjects.TextObject t2 = indPlotObject.AddText("TEXT_LINE:" + textID, str, ConvertBarNo(fromBarNo), price, System.Drawing.Color.Blue, tfont, t, System.Drawing.Color.Empty, System.Drawing.Color.Empty, 1);
            t2.EndBar = indPlotObject.ToBars(ConvertBarNo(toBarNo));
            t2.LabelVerticalAlign = StringAlignment.Far;
            t2.UseBarIndex = true;
            if (solraRiaMode)
                t2.StartBar = t2.EndBar;

		    indPlotObject.AddStyledLine("LINE_TEXT:" + textID, ConvertBarNo(fromBarNo), price, ConvertBarNo(toBarNo), price, Color.Blue, DashStyle.Solid, 1);
        }

		/// <summary>
		/// Draws a signal triangle with its name label and records Valid signals. A long signal is
		/// blue and points up; a short one is red and points down. DP(c) swaps both the colours and
		/// the direction. Potential setups are drawn hollow.
		/// </summary>
		public void DrawSignal( int barIndex, double dprice, string name, bool longSignal, string tag, SetupStatus status, bool filled)
		{
			bool arrowUp = longSignal;
            tag = "TEXT:" + tag;

            Font tfont = new Font("Arial", FontSize);
            Color c = longSignal ? Color.Blue : Color.Red;

            if (name == "DP(c)")
            {
                c = longSignal ? Color.Red : Color.Blue;
            }

			PlotObjects.TriangleMarkerObject obj = (PlotObjects.TriangleMarkerObject) indPlotObject.AddTriangle( tag, CurrentBar - barIndex, dprice, c, name, arrowUp );
            if (name == "DP(c)")
            {
                obj.PointsUp = !arrowUp;
            }
            obj.LabelFont = tfont;
            obj.LabelBrush = new SolidBrush(c);
            obj.IsHollow = status == SetupStatus.Potential;

			// For a Valid signal, any history entry with the same tag is taken out. If that entry
			// belongs to another bar, it is kept under tag-bar. For example, TEXT:S1 from bar 290
			// redrawn at bar 300 stays in history as TEXT:S1-290, while a redraw on the same bar
			// drops it.
			if( status == SetupStatus.Valid )
            {
                // signidDict must not already hold this tag, because Add throws otherwise.
                // RemoveText frees the tag before a Valid signal with it is drawn again.
                signidDict.Add(tag, new SignalInfo( arrowUp, name, barIndex, filled)); 
                if( histSignidDict.ContainsKey( tag ) == true )
                {
                    SignalInfo t = histSignidDict[tag];
                    histSignidDict.Remove( tag );
                    if ( t.barNo != barIndex )
                        histSignidDict.Add(tag + "-" + t.barNo.ToString(), t);
                }
            }
		 }

		/// <summary>
		/// Reads layout flags from iButtonVal. Bit 128 aligns the text Far horizontally, bit 32
		/// sets vertical Near, and bit 64 sets vertical Far only when bit 32 is absent. For
		/// example, 160 (128+32) gives Far and Near, and 64 alone gives Center and Far.
		/// </summary>
		public void DrawText(int barIndex, double dprice, string strB, Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag)
		{
            Btag = "TEXT:" + Btag;
			Font tfont = new Font(strFontName, iFontSize);
			StringAlignment talign = StringAlignment.Center;

                if ((iButtonVal & 128) > 0)
                {
                    talign = StringAlignment.Far;
                }

            PlotObjects.TextObject t = indPlotObject.AddText(Btag, strB, ConvertBarNo(barIndex), dprice, clr1, tfont, talign, Color.Empty, Color.Empty, 1);

            if ((iButtonVal & 32) > 0)
            {
                t.LabelVerticalAlign = StringAlignment.Near;
            }
            else if ((iButtonVal & 64) > 0)
            {
                t.LabelVerticalAlign = StringAlignment.Far;
            }

            // Bar indexing is switched on only for positive barIndex values.
            if (barIndex > 0)
                t.UseBarIndex = true;
		}

        public void DrawLine(int barIndex1, double eprice, int barIndex2, double dprice, int iPS_SOLID, int width, Color clr, string Ctag)
		{
            indPlotObject.AddStyledLine("LINE:" + Ctag, ConvertBarNo(barIndex1), eprice, ConvertBarNo(barIndex2), dprice, clr, DashStyle.Solid, width);
        }

		public void DrawRectangle( int x1, double y1, int x2, double y2, Color color, int linethickness, string tag )
		{
            // Tagged LINE: like DrawLine; the same color is passed for both border and fill.
            var rect = indPlotObject.AddRectangle("LINE:" + tag, ConvertBarNo(x1), y1, ConvertBarNo(x2), y2, color, color, 3);
            rect.UseBarIndex = true;
        }

		/// <summary>
		/// Sends a full click to impl as a down and then an up at the same point; the Process
		/// methods use this to replay stored clicks.
		/// </summary>
		public void OnMouseEvent( int x, double y )
		{
            impl.onLButtonDown(x, y);
            impl.onLButtonUp(x, y);
		}

		public double GetLow(int iVal)
		{
            // Goes through ConvertBarNo; for example, GetLow(-1) reads Low[0].
            return Low[ConvertBarNo(iVal)];
        }

		public double GetHigh(int iVal)
		{
            return High[ConvertBarNo(iVal)];
        }

		public DateTime GetTime( int barsAgo )
		{
			// Unlike the price getters, barsAgo is used directly, without ConvertBarNo.
			return Time[ barsAgo ];
		}

		public string GetLicenseDir()
		{
			// Keeps only the drive part of the install directory; an install on D: gives a folder
			// under D:\Program Files.
			return Core.InstallDir.Substring(0,2) + @"\Program Files\MTPrtExtensions\";
		}

		public bool IsIntraday()
		{
			// True for Minute, Second, Tick and Volume bars; any other period type, such as Day,
			// returns false.
			return ( ( Bars.Period.Id == PeriodType.Minute ) ||
				( Bars.Period.Id == PeriodType.Second ) ||
				( Bars.Period.Id == PeriodType.Tick ) ||
				( Bars.Period.Id == PeriodType.Volume ) );
		}

		public void SetPriceBarColor( Color clr )
		{
            this.BarColor = clr;
        }
		public Color GetPaintBarColor()
		{
            return this.BarColor;
        }

        public double GetClose(int iVal)
        {
            return Close[ConvertBarNo(iVal)];
        }

        public double GetOpen(int iVal)
        {
            return Open[ConvertBarNo(iVal)];
        }

        public void Alert_addToList(string strSymbol, string strMsg, Color clr1, Color clr2)
        {
            // In solraRiaMode alerts are queued on the plot objects together with a sound. Otherwise
            // they go through the platform Alert with a 2 second rearm.
            if (solraRiaMode)
            {
                indPlotObject.RegisterObject(new PlotObjects.AlertObject(strMsg, clr1, clr2, ""));
                indPlotObject.RegisterObject(new PlotObjects.PlayObject(SignalAlertSound));
            }
            else
            {
                Alert(strSymbol, Priority.High, strMsg, SignalAlertSound, 2, clr2, clr1);
            }
        }

		/// <summary>
		/// Last bar that played a sound, or -1 until the first one plays.
		/// </summary>
		internal int lastSoundBar = -1;
		public void Alert_playSound( string strFileName )
		{
			// The signal sound plays at most once per bar and only on real-time bars. Any other
			// file skips both checks, so NoPivSound, for example, can play on historical bars and
			// more than once per bar.
			if( ( Historical == false && CurrentBar != lastSoundBar ) || strFileName != SignalAlertSound )
			{	
                if (solraRiaMode)
                {
                    indPlotObject.RegisterObject(new PlotObjects.PlayObject(strFileName));
                    lastSoundBar = CurrentBar;
                }
                else
                {
                    PlaySound(strFileName);
                    lastSoundBar = CurrentBar;
                }
			}
		}

		public double GetSMA( int length, int barsAgo )
		{
			// barsAgo indexes the SMA series directly, without ConvertBarNo.
			return SMA( length )[ barsAgo ];
		}
#endregion

#region User visible properities
        [Description("Account size")]
        [Gui.Design.DisplayName("Account Size")]
        [GridCategory("Account Settings")]
        public double AccountSize
        {
            get { return _dblAccountSize; }
            set { _dblAccountSize = value; }
        }

        [Description("% Risk")]
        [Gui.Design.DisplayName("% Risk")]
        [GridCategory("Account Settings")]
        public double PercentRisk
        {
            get { return _dblPercentRisk; }
            set { _dblPercentRisk = value; }
        }

        [Description("Tick Qty")]
        [Gui.Design.DisplayName("Tick Qty")]
        [GridCategory("Account Settings")]
        public int TickQty
        {
            get { return _QTY; }
            set { _QTY = value; }
        }

        /// <summary>
        /// Zero keeps PointValue*TickSize as the tick value, while any nonzero value replaces it in
        /// the first OnBarUpdate.
        /// </summary>
        [Description("Override Tick Value")]
        [Gui.Design.DisplayName("Pip Value")]
        [GridCategory("Account Settings")]
        public double OverrideTickValue
        {
            get;
            set;
        }

        [Description("Commision")]
        [Gui.Design.DisplayName("Commision")]
        [GridCategory("Account Settings")]
        public double Commision
        {
            get { return _dblCommision; }
            set { _dblCommision = value; }
        }

        [Description("Rev")]
        [Gui.Design.DisplayName("Display Rev")]
        [GridCategory("Display")]
        public bool DisplayRev
        {
            get { return _DisplayRev; }
            set { _DisplayRev = value; }
        }

        [Description("Mjr Trend")]
        [Gui.Design.DisplayName("Display Mjr Trend")]
        [GridCategory("Display")]
        public bool DisplayMjrTrend
        {
            get { return _DispMjrTrend; }
            set { _DispMjrTrend = value; }
        }

        [Description("Int Trend")]
        [Gui.Design.DisplayName("Display Int Trend")]
        [GridCategory("Display")]
        public bool DisplayIntTrend
        {
            get { return _DispIntTrend; }
            set { _DispIntTrend = value; }
        }

        [Description("Mnr Trend")]
        [Gui.Design.DisplayName("Display Mnr Trend")]
        [GridCategory("Display")]
        public bool DisplayMnrTrend
        {
            get { return _DispMnrTrend; }
            set { _DispMnrTrend = value; }
        }

        [Description("Int Setup")]
        [Gui.Design.DisplayName("Display Int Setup")]
        [GridCategory("Display")]
        public bool DisplayIntSetup
        {
            get { return _DisplayIntSetup; }
            set { _DisplayIntSetup = value; }
        }

        [Description("Mjr Setup")]
        [Gui.Design.DisplayName("Display Mjr Setup")]
        [GridCategory("Display")]
        public bool DisplayMjrSetup
        {
            get { return _DisplayMjrSetup; }
            set { _DisplayMjrSetup = value; }
        }

        [Description("TS4")]
        [Gui.Design.DisplayName("Display TS4")]
        [GridCategory("Display")]
        public bool DisplayTS4
        {
            get { return _DisplayTS4; }
            set { _DisplayTS4 = value; }
        }

        /// <summary>
        /// When false, OnBarUpdate returns before drawing history markers.
        /// </summary>
        [Description("Histroy Signals")]
        [Gui.Design.DisplayName("Display History")]
        [GridCategory("Display")]
        public bool DisplayHistroySignals
        {
            get { return _DisplayHistoty; }
            set { _DisplayHistoty = value; }
        }

        [Description("Signal")]
        [Gui.Design.DisplayName("Signal")]
        [GridCategory("Alerts")]
        public bool SignalAlert
        {
            get { return _Alert; }
            set { _Alert = value; }
        }

        /// <summary>
        /// Used for platform alerts and as the once-per-bar sound in Alert_playSound.
        /// </summary>
        [Description("Signal sound")]
        [Gui.Design.DisplayName("Signal Alert Sound")]
        [GridCategory("Alerts")]
        public string SignalAlertSound
        {
            get { return _AlertSound; }
            set { _AlertSound = value; }
        }


        [Description("Pivot Sound File")]
        [Gui.Design.DisplayName("Pivot Sound File")]
        [GridCategory("Alerts")]
        public string NoPivSound
        {
            get { return _AlertSound2; }
            set { _AlertSound2 = value; }
        }

        [Description("ABC")]
        [Gui.Design.DisplayName("Display ABC")]
        [GridCategory("Display")]
        public bool ABC
        {
            get { return _ABC; }
            set { _ABC = value; }
        }

        [Description("ABC wpt")]
        [Gui.Design.DisplayName("Display ABC wpt")]
        [GridCategory("Display")]
        public bool ABCwpt
        {
            get { return _ABCwpt; }
            set { _ABCwpt = value; }
        }

        [Description("Font Size")]
        [Gui.Design.DisplayName("Font Size")]
        [GridCategory("Display")]
        public int FontSize
        {
            get { return _FontSize; }
            set { _FontSize = value; }
        }

        [Description("Filter wave B retracement to be greater then 50%")]
        [Gui.Design.DisplayName("Wave B 50% retrace")]
        [GridCategory("Filter")]
        public bool RetraceLimit
        {
            get { return _RetraceLimit; }
            set { _RetraceLimit = value; }
        }

        [Description("Retrace Limit")]
        [Gui.Design.DisplayName("Retrace Limit")]
        [GridCategory("Filter")]
        public bool BarLimit
        {
            get { return _BarLimit; }
            set { _BarLimit = value; }
        }

        [Description("Filter in time for symmetrical wave a, b and c swings")]
        [Gui.Design.DisplayName("ABC Time symmetry")]
        [GridCategory("Filter")]
        public bool BarConditions
        {
            get { return _BarCondition; }
            set { _BarCondition = value; }
        }

        [Description("Currency Symbol")]
        [Gui.Design.DisplayName("Currency Symbol")]
        [GridCategory("Misc")]
        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set { _currencySymbol = value; }
        }


        [Description("Price Target Precision")]
        [Gui.Design.DisplayName("Price Target Precision")]
        [GridCategory("Misc")]
        public int PriceTgtPrecision
        {
            get { return _priceTgtPrecision; }
            set { _priceTgtPrecision = value; }
        }


        /// <summary>
        /// XmlIgnore leaves this Color out of saved settings, and DPcolorSerialize carries it as a
        /// string instead.
        /// </summary>
        [Description("Decision Point Color")]
        [Gui.Design.DisplayName("Decision Point Color")]
        [GridCategory("Misc")]
        [Gui.Design.VisualizationOnly]
        [XmlIgnore()]
        public System.Drawing.Color DPcolor
        {
            get { return dpc; }
            set { dpc = value; }
        }

        /// <summary>
        /// Round-trips DPcolor through the platform's SerializableColor string form and is hidden
        /// from the property grid.
        /// </summary>
        [Browsable(false)]
        public String DPcolorSerialize
        {
            get { return Gui.Design.SerializableColor.ToString(DPcolor); }
            set { DPcolor = Gui.Design.SerializableColor.FromString(value); }
        }

        /// <summary>
        /// All three filters start switched on.
        /// </summary>
        private bool _FilterSTF = true;
        private bool _FilterTwoPlusTwo = true;
        private bool _FilterRR = true;

		[Description("Show only setup in the direction of the MTPSTF")]
        [Gui.Design.DisplayName("Filter MTPSTF")]
        [GridCategory("Filter")]
		public bool FilterSTF
		{
			get { return _FilterSTF; }
			set { _FilterSTF = value; }
		}

        [Description("Filter 2+2 Rule, this include testing that we have reversal bar whithin 2 bars from signals, that we get a fill 2 bars from reversal bar (Controled by \"Bars to wait for fill\") and the reversal happen in the WPT support & ressistance level")]
        [Gui.Design.DisplayName("Filter 2+2 Rule")]
        [GridCategory("Filter")]
		public bool FilterTwoPlusTwo
		{
			get { return _FilterTwoPlusTwo; }
			set { _FilterTwoPlusTwo = value; }
		}

        [Description("Filter Risk Reward")]
        [Gui.Design.DisplayName("Filter Risk Reward")]
        [GridCategory("Filter")]
		public bool FilterRR
		{
			get { return _FilterRR; }
			set { _FilterRR = value; }
		}

        [Description("Min RR Ratio")]
        [Gui.Design.DisplayName("Min RR Ratio")]
        [GridCategory("Filter")]
		public double MinRRRatio
		{
			get { return _minRRRatio; }
			set { _minRRRatio = value; }
		}

        [Description("Bars to wait for fill, effect the history mode, non filled signals are not ploted")]
        [Gui.Design.DisplayName("Bars to wait for fill")]
        [GridCategory("Filter")]
		public int BarWaitForFill
		{
			get { return _barWaitForFill; }
			set { _barWaitForFill = value; }
		}

        [Description("Debug Logging")]
        [Gui.Design.DisplayName("Debug Logging")]
        [GridCategory("Misc")]
        public bool DebugLogging
        {
            get { return _DebugLogYN; }
            set { _DebugLogYN = value; }
        }

        /// <summary>
        /// Works like a button: reading always returns false, and setting true builds the license
        /// gate and shows its window.
        /// </summary>
        public bool ShowLicenseDialog
        {
            get
            {
                return false;
            }

            set
            {
                if (value == true)
                {
                    Activation.ActivationGate gate = MTPImpl.BuildLicense();
                    gate.ShowWindow();
                }
            }
        }

        /// <summary>
        /// Hidden setting, passed to impl.isInitialized on the first OnBarUpdate.
        /// </summary>
        [Browsable(false)]
        public bool UpdateSignalOnBarClose
        {
            get { return _UpdateSignalOnBarClose; }
            set { _UpdateSignalOnBarClose = value; }
        }

        [Description("BraraRen License, Select View to see license")]
        [Gui.Design.DisplayName("BraraRen License")]
        [GridCategory("Misc")]
        public LicenseMode BraraRenLicense
        {
            // Always reads Select, so choosing View in the grid opens the window every time.
            get { return LicenseMode.Select;  }
            set
            {
                if (value == LicenseMode.View)
                {
                    Activation.ActivationGate gate = MTPImpl.BuildLicense();
                    gate.ShowWindow();
                }
            }
        }

        /// <summary>
        /// Exposes the plot object layer, which is null until the first OnBarUpdate.
        /// </summary>
        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return indPlotObject; }
        }

#endregion

#region Fields
        /// <summary>
        /// False until the first OnBarUpdate finishes its setup, and OnTermination undoes work only
        /// when it is true.
        /// </summary>
        private bool indInitialized = false;
        /// <summary>
        /// Starts true. While true, no toolbar, menu or mouse handler is added, alerts and sounds
        /// are queued on the plot objects, and the real Historical flag is passed to impl.
        /// </summary>
        internal bool solraRiaMode = true;
        private bool _UpdateSignalOnBarClose = true;
        private bool _DebugLogYN = false;
        #endregion

        /// <summary>
        /// Shared drawing layer that every Draw and Remove method and Plot go through, so it must
        /// exist before any drawing call.
        /// </summary>
        private PlotObjects indPlotObject = null;
	}
}
