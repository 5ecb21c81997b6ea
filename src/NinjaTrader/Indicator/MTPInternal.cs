/*
 * Wraps an MTPImpl engine as a separate-panel indicator that exposes public price, alert and
 * drawing methods as an IBarSeries. On the first bar update it builds the engine and configures it
 * from the user settings, and from bar 21 on it passes each bar to the engine. Drawn setups become
 * numbers in the Signal and SignalStatus series and are kept per tag in mlines, so removing one
 * tag can restore another on the same bar. After each update the nearest qualifying recent signal
 * is copied into CurrentSignal on the current bar.
 */
namespace NinjaTrader.Indicator
{
	#region Using declarations
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Xml.Serialization;
	using NinjaTrader.Cbi;
	using NinjaTrader.Data;
	using NinjaTrader.Gui.Chart;
    using System.Windows.Forms;
	#endregion
	
	/// <summary>
	/// BraraRen (Internal)
	/// </summary>
	[Description("BraraRen (Internal)")]
	public class MTPInternal : NinjaTrader.Indicator.Indicator, IBarSeries
	{
        #region Public Variables
        private bool displayIntSetup = true;
        private bool displayMjrSetup;
        private bool displayTS4 = true;
        private bool signalAlert = true;
        private string signalAlertSound = "New.wav";    //Setup alert sound file

        //Filter options
        private bool filterSTF = true;                  //Only appropriate MTPSTFs
        private bool filterTwoPlusTwo = true;			/*Whether the 2+2 rule needs to be satisfied before emitting an setup signal. Encourages trading in directions indicated by market. Swing Projection setups can alternatively use the opposite condition when this option is on.*/

        private bool displayMjrDPSetup;
		
		//Trade filtering
        private bool filterRR = true;					//Filter setups by evaluating the Risk Reward ratio
        private double commision = 0.0;					//Commision$ for filtering entry condition during setup emission.
        private double minRRRatio = 2.0;				//Minimum Risk/Reward ratio for Trade to be acceptable for signaling.

        //Setup filtering
		private bool retraceLimit = true;				//Filter waveB retracements that are too small
		private bool barLimit = true;					//Filter waveA swing bars that are too large in PSB(Prior Swing Bars)		
		private bool barConditions = true;

		//Debugging
		private bool debugLogging = false;

        #endregion

		int imaxSwing = -1;
		int iminSwing = -1;
		
		// Public Variables
		[XmlIgnore()]
		public MTPImpl impl;
        
		/// <summary>
		/// Maps the argument to -barsAgo - 1, so GetLow(2) reads Low[-3]; GetTime does not use this
		/// mapping and passes its argument straight through.
		/// </summary>
		int m_curBar2Index(int barsAgo)
		{
			return -barsAgo - 1;
		}
		
		protected override void Initialize()
		{
			Name					= "BraraRen (Internal)";
			InitDone = false;
			Add(new Plot(new Pen(Color.Red, 3), PlotStyle.Line, "Signal"));
			Add(new Plot(new Pen(Color.Blue, 3), PlotStyle.Line, "Current"));
			Add(new Plot(new Pen(Color.Gray, 3), PlotStyle.Line, "Status"));
			Add(new Plot(new Pen(Color.Black, 7), PlotStyle.Bar, "Color"));
			Overlay				= false;                    //Creates a seperate chart panel.
			CalculateOnBarClose	= true;                     //Refreshes the display only once per bar.
		}
		
		bool InitDone = false;
		/// <summary>
		/// When false, the engine is always told it is in historical mode; when true it follows the
		/// platform's Historical flag.
		/// </summary>
		internal bool useHistorical = true;
		protected override void OnBarUpdate()
		{
			// Each update starts the current bar at 0 in all four plots, so only values written
			// during this call, or earlier into past bars, remain.
			Signal.Set(0);
			SignalStatus.Set(0);
			CurrentSignal.Set(0);
			SignalBarColor.Set(0);
            
			// Setup waits for the first update because it reads Bars and TickSize; the settings
			// are copied into the engine only once here.
			if (!InitDone)
			{
				// Money value of one tick, e.g. a point value of 50 and a tick size of 0.25 give
				// 12.5.
				double tickInMoney = Bars.Instrument.MasterInstrument.PointValue * TickSize;
				impl = new MTPImpl(this);
				impl.initialize();
				impl.init2(
					20000,
					0,
					TickSize,
					Commision,
					1,
					tickInMoney,
					true,
					false,
					false,
					false,
					DisplayIntSetup,
					DisplayMjrSetup,
					displayMjrDPSetup,
					DisplayTS4,
					SignalAlert,
					SignalAlertSound,
					null,
					true,
					true,
					12,
					retraceLimit,
					barLimit,
					barConditions,
					"$",
					2,
					Color.Empty,
					filterSTF,
					filterTwoPlusTwo,
					filterRR,
					minRRRatio,
					2);
				// Log path built from the user data folder, the instrument name and the bar
				// period; DebugLogging is then copied into impl.isReady.
				impl.indicatorNote = String.Format(Core.UserDataDir + "\\log\\MarketAnalyzer_{0}_{1}.txt", Bars.Instrument.FullName, Bars.Period.ToString());
				impl.isReady = DebugLogging;
				
				InitDone = true;
			}
			
			bool historicalMode = true;
			if (useHistorical)
				historicalMode = Historical;
			else
				historicalMode = true;
			
			if (CurrentBar > 20)
			{
				impl.OnBarUpdate(CurrentBar, historicalMode);
			}

			//Set the current signal indicator to mark the bar on the price chart when a setup signal appears
			for (int i = 0; i < Math.Min(CurrentBar, 30); i++) {
				if (Signal[i] != 0 && Math.Abs(Signal[i]) < 100) {	//MTP Target line values are set somewhere >999 and < 100 - ignore them
					//The signal bar on the price chart should only point to a higher lower timeframe DP or a Invalid lower timeframe setup
					if (Math.Abs(Signal[i]) == 6 || i < 6) {	
						// Any other non-zero value below 100 is accepted only within the last 6
						// bars; magnitude 6 may come from any scanned bar but is drawn only if it
						// matches the engine's valid, unfilled external DP(c) signal at absolute
						// bar CurrentBar - i.
						bool draw = true;
						//When draw redundancy is off, DP(c) currentSignals are harder to find. This code attempts to locate it.
						if (Math.Abs(Signal[i]) == 6) {
							if (impl.externalSignalStatus == SetupStatus.Valid && !impl.lastFilled && impl.externalSignalBar == CurrentBar - i && impl.externalSignalName == "DP(c)") {
								draw = true;
							}
							else {
								draw = false;
							}
						}
						if (draw) {
							// The accepted value and its status are copied onto the current bar,
							// e.g. a -12 found 3 bars ago also shows as CurrentSignal -12 now.
							CurrentSignal.Set(Signal[i]);
							SignalStatus.Set(SignalStatus[i]);
							break;
						}
					}
				}
			}
		}
		
		#region Conversions
		//It returns a text name for the setup type.
		public string GetSignalName(double value) {
			// Reverses the encoding made in DrawSignal: magnitude 10 or more gives c[TS(n-10)],
			// below 5 gives C[TS n], 5 gives DP and 6 to 9 give DP(c); the sign is ignored, so -12
			// gives c[TS2].
			string name = "";
			if (Math.Abs(value) >= 10) {
				name = String.Format("c[TS{0}]", (int)Math.Abs(value) - 10);
			}
			else {
				int iVal = (int)(Math.Abs(value));
				if (iVal < 5) {
					name = String.Format("C[TS{0}]", (int)Math.Abs(value));
				}
				else if (iVal == 5) {
					name = "DP";
				}
				else {
					name = "DP(c)";
				}
			}
			return name;
		}

		public double GetLow(int iVal) {
			return Low[m_curBar2Index(iVal)];
		}
		public double GetHigh(int iVal) {
			return High[m_curBar2Index(iVal)];
		}
		public double GetClose(int iVal) {
			return Close[m_curBar2Index(iVal)];
		}
		public double GetOpen(int iVal) {
			return Open[m_curBar2Index(iVal)];
		}
		public DateTime GetTime(int barsAgo)
		{
			return Time[barsAgo];
		}
		public string GetLicenseDir() {
			// Takes the first two characters of the install path, such as a drive letter and
			// colon, and appends a fixed folder.
			return Core.InstallDir.Substring(0,2) + @"\Program Files\MTPrtExtensions\";
		}
		public bool IsIntraday() {
			return Bars.Period.Id == PeriodType.Minute || Bars.Period.Id == PeriodType.Tick || Bars.Period.Id == PeriodType.Volume;
		}
		//Change signal bar color of the chart to highlight the setup bar
		public void SetPriceBarColor(Color clr) {
			// Encodes the colour as a number in the Color plot: red -1, blue 1, any other colour
			// 0.
			if (clr == Color.Red)
				SignalBarColor.Set(-1);
			else if (clr == Color.Blue)
				SignalBarColor.Set(1);
			else
				SignalBarColor.Set(0);
		}
        #endregion
        #region Tools
        /// <summary>
        /// strSymbol becomes the alert id and the configured sound file is used rather than a
        /// parameter; clr2 is passed as the background and clr1 as the foreground, with a 2-second
        /// rearm.
        /// </summary>
        public void Alert_addToList(string strSymbol, string strMsg, Color clr1, Color clr2)
        {
            // Trigger an alert to appear
            Alert(strSymbol, Priority.Medium, strMsg, signalAlertSound, 2, clr2, clr1);
        }

        public void Alert_playSound(string strFileName)
        {
        }
		public double GetSMA(int length,int barsAgo)
		{
			return SMA(length)[barsAgo];
		}
		public void HtmlReportClear()
		{
		}

		public void HtmlReportAdd(string key, string msg)
		{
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

        #endregion
        #region Drawing Functions

		public void DrawLine(int barIndex1, double eprice, int barIndex2, double dprice, int iPS_SOLID, int width, Color clr, string Ctag)
		{
		}
		
		/// <summary>
		/// One drawn setup: barIndex is an absolute bar number (the drawing code turns it into bars
		/// ago with CurrentBar - barIndex), signalValue the encoded setup and signalStatus its
		/// validity.
		/// </summary>
		internal class SignalEntry {
			internal int barIndex;
			internal int signalValue;
			internal SetupStatus signalStatus;
			
			internal SignalEntry(int barIndex, int signalValue, SetupStatus signalStatus) {
				this.barIndex = barIndex;
				this.signalValue = signalValue;
				this.signalStatus = signalStatus;
			}
		}
		/// <summary>
		/// Drawn setups by chart tag; several tags may point at the same bar, while the plots hold
		/// only one value per bar.
		/// </summary>
		Dictionary<string,SignalEntry> mlines = new Dictionary<string,SignalEntry>();
		
		void AddMTPLineObject(string tag, int barAgo, int v, SetupStatus status) {
			SignalEntry ar = new SignalEntry(barAgo, v, status);
			// Dictionary.Add throws on a tag already present, so a tag must be removed through
			// RemoveText before it is drawn again.
			mlines.Add(tag, ar);
			DrawMTPLineObject(ar);
		}
		
		void DrawMTPLineObject(SignalEntry lineObj) {
			// Example: with CurrentBar 500 and barIndex 495 the value lands 5 bars back; the last
			// entry drawn for a bar overwrites any earlier one there.
			Signal.Set(CurrentBar - lineObj.barIndex, lineObj.signalValue);
			// Status is stored as 1 for Valid and 0 for any other status.
			SignalStatus.Set(CurrentBar - lineObj.barIndex, (lineObj.signalStatus == SetupStatus.Valid ? 1 : 0));
		}
		
		void ClearMTPLineObject(int barAgo) {
			Signal.Set(CurrentBar - barAgo, 0);
			SignalStatus.Set(CurrentBar - barAgo, 0);
		}
		
		//Used when this.DrawLine is called with a string ctag (chart tag). this.RemoveLine is called first to remove conflicting tags
		public void DrawSignal(int barIndex, double dprice, string name, bool longSignal, string tag, SetupStatus status, bool filled) {
			RemoveLine(tag);
			// Short setups end up negative and long ones positive, except DP(c), whose sign is
			// flipped below.
			bool inverted = !longSignal;
			//Convert setup name to signal index
			int iVal;
			bool childTradeble;
			if (name == "DP") {
				iVal = 5;
				childTradeble = false;
			}
			else if (name == "DP(c)") {
				iVal = 6;
				childTradeble = false;
				inverted = !inverted;
			}
			else {
				// The digit at position 4 is the setup number and a lowercase c[ prefix adds 10:
				// c[TS2] gives 12, C[TS3] gives 3; a name shorter than five characters or without
				// a digit there throws.
				iVal = Convert.ToInt32(name.Substring(4,	1));
				childTradeble = name.Substring(0, 2) == "c[";
			}
			// Example: a short c[TS2] is stored as (2 + 10) * -1 = -12, and a long DP(c) as -6.
			AddMTPLineObject(tag, barIndex, ((iVal + (childTradeble ? 10 : 0))) * (inverted ? -1 : 1), status);
		}
		
		public void DrawText(int barIndex, double dprice, string strB, Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag) {
		}
		
		public void DrawLineText(string textID, int fromBarNo, int toBarNo, double price, string str) {
		}
		
		public void DrawRectangle(int x1, double y1, int x2, double y2, Color color, int linethickness, string tag) {
		}
		
		public void RemoveLine(string str) {
		}
		
		public void RemoveText(string str) {
			// An unknown tag is ignored.
			if (mlines.ContainsKey(str)) {
				SignalEntry ar = mlines[str];
				mlines.Remove(str);
				int index = ar.barIndex;
				//If still some showing
				foreach (KeyValuePair<string,SignalEntry> a in mlines) {
					if (a.Value.barIndex == index) {
						DrawMTPLineObject(a.Value);
						return;
					}
				}
				ClearMTPLineObject(index);
			}
		}
		
		public void RemoveLineText(string textID) {
		}
		
		public void RemoveRectangle(string textID) {
		}

        #endregion
        #region Input Parameters
		
        /// <summary>
        /// These settings are read when the engine is configured on the first bar update, and later
        /// changes do not reach it; SignalAlertSound is the exception, because Alert_addToList
        /// reads it on each alert.
        /// </summary>
        [Description("Int Setup")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Display Int Setup")]
        public bool DisplayIntSetup
        {
            get { return displayIntSetup; }
            set { displayIntSetup = value; }
        }
        [Description("Mjr Setup")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Display Mjr Setup")]
        public bool DisplayMjrSetup
        {
            get { return displayMjrSetup; }
            set { displayMjrSetup = value; }
        }
        [Description("Mjr DP Setup")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Display Mjr DP Setup")]
        public bool DisplayMjrDPSetup
        {
            get { return displayMjrDPSetup; }
            set { displayMjrDPSetup = value; }
        }
        [Description("TS4")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Display TS4")]
        public bool DisplayTS4
        {
            get { return displayTS4; }
            set { displayTS4 = value; }
        }

        [Description("Signal")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Signal")]
        public bool SignalAlert
        {
            get { return signalAlert; }
            set { signalAlert = value; }
        }

        [Description("Signal sound")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Signal Alert Sound")]
        public string SignalAlertSound
        {
            get { return signalAlertSound; }
            set { signalAlertSound = value; }
        }

        [Description("Show only setup in the direction of the MTPSTF")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Filter MTPSTF")]
        public bool FilterSTF
        {
            get { return filterSTF; }
            set { filterSTF = value; }
        }

        [Description("Filter 2+2 Rule")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Filter 2+2 Rule")]
        public bool FilterTwoPlusTwo
        {
            get { return filterTwoPlusTwo; }
            set { filterTwoPlusTwo = value; }
        }

        [Description("Filter Risk Reward")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Filter Risk Reward")]
        public bool FilterRR
        {
            get { return filterRR; }
            set { filterRR = value; }
        }

        [Description("Commision")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Commision")]
        public double Commision
        {
            get { return commision; }
            set { commision = value; }
        }

        [Description("Min RR Ratio")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Min RR Ratio")]
        public double MinRRRatio
        {
            get { return minRRRatio; }
            set { minRRRatio = value; }
        }

		[Description("Filter wave B retracement to be greater then 50%")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("Wave B 50% retrace")]
        public bool RetraceLimit
        {
            get { return retraceLimit; }
            set { retraceLimit = value; }
        }

		[Description("Retrace Limit")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("Retrace Limit")]
        public bool BarLimit
        {
            get { return barLimit; }
            set { barLimit = value; }
        }


        [Description("Filter in time for symmetrical wave a, b and c swings")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("ABC Time symmetry")]
        public bool BarConditions{
            get { return barConditions; }
            set { barConditions = value; }
        }


        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Debug Logging")]
        [Description("Debug Logging")]
		public bool DebugLogging
		{
			get {return debugLogging;}
			set {debugLogging = value;}
		}
        
		#endregion

        /// <summary>
        /// Plot order from Initialize: Values[0] Signal, [1] Current, [2] Status, [3] Color; the
        /// properties below map onto those indexes.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries Signal
        {
            get { return Values[0]; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public DataSeries CurrentSignal
        {
            get { return Values[1]; }
        }
        [Browsable(false)]
		[XmlIgnore()]
        public DataSeries SignalBarColor
        {
            // Values[3] is the fourth plot, drawn as bars, and holds the -1/0/1 colour code from
            // SetPriceBarColor.
            get { return Values[3]; }
        }
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries SignalStatus
        {
            get { return Values[2]; }
        }
	}
}
