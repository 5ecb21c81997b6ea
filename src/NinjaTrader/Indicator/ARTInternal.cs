/*
 * Builds two pattern scanners, ARTInternalP and ARTInternalR, on the first licensed bar and
 * updates both on every bar after that. A Ctrl+click on the chart panel is turned into a bar
 * index, marked with a vertical line, and described by ComputeSignalText. That text combines the
 * latest P-type patterns, the latest reversal entry, and the high/low bracket of the last
 * BracketLength bars, and is drawn in the panel corner through PlotObjects. Plot records the panel
 * bounds and price range that GetValueByY needs. GetArtSignalText returns the same text for the
 * current bar and stores the trend that GetArtSignalTrend reports, so the text must be read before
 * the trend.
 */
#region Using declarations

using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

#endregion Using declarations

namespace NinjaTrader.Indicator
	{
	[Description("ARTInternal")]
	[Browsable(false)]
	public class ARTInternal : Indicator
		{

		#region Variables declaration

		/// <summary>
		/// Holds the signal text being built; ComputeSignalText clears it and AddSignalText appends
		/// to it, so only one computation can be in progress at a time.
		/// </summary>
		string artText="";
		Font artfont = new Font("Verdana", 10);
		Color artfontcolor = Color.Blue;
		Font ArtWatermarkCopyrightFont = new Font("Arial", 14, System.Drawing.FontStyle.Bold);
		/// <summary>
		/// Compared on every bar with _artwatermarkcopyright, which keeps the last value drawn, so
		/// the watermark is redrawn or removed only when this value changes.
		/// </summary>
		string ArtWatermarkCopyright ="";
		private string _artwatermarkcopyright= "";

		private double _filterMinPrice = 5;
		private double _filterMaxPrice = 200;
		private double _filterBracketSize = 10;
		private int _bracketLength = 20;
		private bool _scanBullish = true;
		private bool _scanBearish = true;
		private bool _scanUnconfirmed = true;
		private bool _scanP = true;
		private bool _scanMP = true;
		private bool _scan1B = true;
		private bool _scan2B = true;
		private int _scanConsecutiveP = 6;
		private bool _scanBracketed = true;
		private bool _scanBreakout = true;
		private int _minScore = 5;

		/// <summary>
		/// Created on the first bar update, so the click handler, DisplaySignal and
		/// ComputeSignalText can only run once a bar has been processed.
		/// </summary>
		PlotObjects po;
		bool initdone =false;
		/// <summary>
		/// The last CurrentBar seen; subtracting an absolute bar index from it gives the bars-ago
		/// offset that PlotObjects expects.
		/// </summary>
		internal int BarIndex; 
		/// <summary>
		/// Set only by Plot, so these stay zero until the chart has painted once.
		/// </summary>
		internal double PlotMax, PlotMin;
		internal Rectangle PlotBounds;
		private int mousePosX;
		private int mousePosY;
		private System.Windows.Forms.Control pPanel;
		private ARTInternalP InternalP;
		private ARTInternalR InternalR;
		private int CurrentBarIndex;
		/// <summary>
		/// Set to 1 for long, -1 for short and 0 for neutral; GetArtSignalText overwrites it
		/// through the out parameter.
		/// </summary>
		private int ArtSignalTrend;
		#endregion Variables declaration

		#region ART indicator methods

		protected override void Initialize()
		{
			Name						= "Internal1";
			CalculateOnBarClose			= false;
			
			Overlay						= true;
			if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
			{

				VendorLicense("SelsaTro", "ARTScanner", "http://www.selsatro.com/", "Almenex@selsatro.com");
			}

		}
		[Browsable(false)]
		[XmlIgnore()]
		public string LicenseStatus
		{
			get
			{
				log("Query license status {0}", NinjaTrader.Indicator.ARTColorBar.licenseValid2);
				if (!NinjaTrader.Indicator.ARTColorBar.licenseValid2) return "invalid";
				return "valid";
			}
		}

		protected override void OnBarUpdate()
		{
			
			// Nothing at all is updated or drawn while IsLicensed returns false.
			if (!NinjaTrader.Indicator.ARTColorBar.IsLicensed()) return;
			OnLicensedBarUpdate();
		}

		/// <summary>
		/// Creates both scanners on the first bar and updates them, once the licence check has passed.
		/// </summary>
		internal void OnLicensedBarUpdate()
		{
			CurrentBarIndex=CurrentBar;
			try
			{	
				BarIndex=CurrentBar;
				// Runs once. The mouse hook is attached only when a chart exists, and pPanel is
				// kept so OnTermination can detach it.
				if (!initdone)
				{
					if (this.ChartControl!=null)
					{
						this.ChartControl.ChartPanel.MouseDown += ImpulseIndicator_MouseDown;
						pPanel =this.ChartControl.ChartPanel;
					}
					initdone=true;

					// MinScore is passed only here, so changing it later does not reach the
					// scanner that already exists.
					InternalP=ARTInternalP(Color.Blue,Color.Red,false,Color.Red,10, 0, MinScore,
						Color.Red, false, false, false, Color.Wheat, Color.Black,
						false, VSound.Off, VVoice.Off);
					InternalR=ARTInternalR(Color.Black,Color.Red,Color.Black,10,0, 
						VRunMode.Quick, false, VBarType.Aggressive, Color.Blue, false, VVoice.Off);
					log("Click Indicator Init");
				}

				if (po== null) po = new PlotObjects(this,ChartControl);
				po.SetBar(CurrentBar);

				// Writes to _artwatermarkcopyright only for a non-empty value; after a removal the
				// cached text is kept, so the same text set again is not redrawn.
				if (ArtWatermarkCopyright!=_artwatermarkcopyright)
				{
					if (ArtWatermarkCopyright!="")
					{
						_artwatermarkcopyright= ArtWatermarkCopyright;
						po.AddAlignedText("copyright",ArtWatermarkCopyright,2,2,Color.White,ArtWatermarkCopyrightFont,
							StringAlignment.Near,StringAlignment.Near,StringAlignment.Far,Color.White,Color.Red,10);

					}
					else
					{
						po.RemoveByTag("copyright");
					}
				}
				// Both scanners are updated before returning, so their patternsByBar tables
				// include the current bar before any click reads them.
				InternalP.Update();
				InternalR.Update();
				return;


			}
			catch (Exception exc) { LogException("ARTInternal", exc); throw exc;}
		}

		protected override void OnTermination()
		{
			if (pPanel != null)
			{
				pPanel.MouseDown -= ImpulseIndicator_MouseDown;

			}
		}

		void ImpulseIndicator_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			mousePosX = e.X;
			mousePosY = e.Y;
			// Every click records its position, but a marker is placed only while Ctrl is held.
			if ((System.Windows.Forms.Control.ModifierKeys & Keys.Control) != Keys.Control) return;
			AddMarkerOnChart(GetBar(mousePosX), GetValueByY(mousePosY));
		}
		
		private void AddMarkerOnChart(int bar, double p)
		{


			// Uses the same bars-ago offset at both ends and prices 0 to 10000, which draws a
			// vertical line at the clicked bar.
			po.AddLine("current", BarIndex - bar, 0, BarIndex - bar, 10000, System.Drawing.Color.Blue);
			int Trend;
			string result = ComputeSignalText(bar, out Trend);
			// For example, Trend 1 with the text "Bull P" gives "Long: Bull P".
			result = (Trend == 1 ? "Long" : Trend == -1 ? "Short" : "Neutral") +": "+result;
			DisplaySignal(result);

		}


		public double GetValueByY(int y)
		{
			// Maps a pixel row to a price linearly from the bottom of the panel. With bounds Y 0
			// and Height 200, PlotMin 100 and a span of 20 from MaxMinusMin, y = 50 gives 150 * 20
			// / 200 + 100 = 115.
			return ((PlotBounds.Y + PlotBounds.Height - y) * ChartControl.MaxMinusMin(PlotMax, PlotMin) / PlotBounds.Height + PlotMin);
		}

		public int GetBar(int x)
		{
			return GetBarIdxByX(x);
		}
		private float getx(int Bar)
		{
			return Bar*ChartControl.BarSpace;
		}
		private float gety(double p)
		{
			// Gives the height above the bottom edge of the panel, not a screen y coordinate.
			return (float)(((p - PlotMin) / ChartControl.MaxMinusMin(PlotMax, PlotMin)) * PlotBounds.Height);
		}

		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			// Kept for GetValueByY, which runs later from the mouse handler.
			this.PlotMin = min;
			this.PlotMax = max;
			this.PlotBounds = bounds;

			base.Plot(graphics, bounds, min, max);
			if (po != null)
			{
				po.Plot(graphics, bounds, min, max);
			}
		}


		private void DisplaySignal(string s)
		{
			// A null message removes the text instead of drawing it.
			if (s == null)
			{
				po.RemoveByTag("msg");
				return;
			}

			po.AddAlignedText("msg", s, 2, 2, Color.White, artfont,
				StringAlignment.Near, StringAlignment.Near, StringAlignment.Far, Color.White, artfontcolor, 10);
			if (ChartControl != null)
			{
				// A click happens outside a bar update, so the panel is repainted here to show the
				// new text at once.
				ChartControl.ChartPanel.Invalidate();
			}

		}

		#endregion ART indicator methods
		
		#region Properties

		
		[GridCategory("Filter")]
		[Description("This is the minimum price the end-user can choose for the scan to apply to.")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\t\t\tMinimum Price")]
		public double filterMinPrice
		{
			get { return _filterMinPrice; }
			set { _filterMinPrice = value; }
		}
		
		[GridCategory("Filter")]
		[Description("This is the minimum price the end-user can choose for the scan to apply to.")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\t\tMaximum Price")]
		public double filterMaxPrice
		{
			get { return _filterMaxPrice; }
			set { _filterMaxPrice = value; }
		}
		[GridCategory("Bracket")]
		[Description("The distance in percentage terms of the price range between the high price and low price based on current price at time of scan.")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\tSize (%)")]
		public double filterBracketSize
		{
			// A percentage of the bracket top: with a top of 50 and a size of 10, the range must
			// be under 5 to count.
			get { return _filterBracketSize; }
			set { _filterBracketSize = value; }
		}

		[Description("Length (Bars)")]
		[GridCategory("Bracket")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\tLength (Bars)")]
		public int BracketLength
		{
			get { return _bracketLength; }
			set { _bracketLength = value; }
		}
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\tBullish")]
		[Description("Bullish")]
		[GridCategory("Scan")]
		public bool scanBullish
		{
			get { return _scanBullish; }
			set { _scanBullish = value; }
		}
		[GridCategory("Scan")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\t\tBearish")]
		[Description("Bearish")]
		public bool scanBearish
		{
			get { return _scanBearish; }
			set { _scanBearish = value; }
		}
		[GridCategory("Scan")]
		[Gui.Design.DisplayName("\t\t\t\t\t\t\tUnconfirmed")]
		[Description("Setting of �True� will show all yellow colored unconfirmed Pyramids and/or Reversals that have not yet been confirmed. And Selecting �False� will show only ART Signals (both Pyramids and Reversals) that have formed")]
		public bool scanUnconfirmed
		{
			get { return _scanUnconfirmed; }
			set { _scanUnconfirmed = value; }
		}


		[Gui.Design.DisplayName("\t\t\t\t\t\tP")]
		[GridCategory("Scan")]
		[Description("P")]
		public bool scanP
		{
			get { return _scanP; }
			set { _scanP = value; }
		}

		[Gui.Design.DisplayName("\t\t\t\t\tMP")]
		[Description("MP")]
		[GridCategory("Scan")]
		public bool scanMP
		{
			get { return _scanMP; }
			set { _scanMP = value; }
		}
		[Description("1B")]
		[Gui.Design.DisplayName("\t\t\t\t1B")]
		[GridCategory("Scan")]
		public bool scan1B
		{
			get { return _scan1B; }
			set { _scan1B = value; }
		}



		[Description("2B")]
		[GridCategory("Scan")]
		[Gui.Design.DisplayName("\t\t\t2B")]
		public bool scan2B
		{
			get { return _scan2B; }
			set { _scan2B = value; }
		}


		[GridCategory("Scan")]
		[Description("Consecutive P")]
		[Gui.Design.DisplayName("\t\tConsecutive P")]
		public int scanConsecutiveP
		{
			get { return _scanConsecutiveP; }
			set { _scanConsecutiveP = value; }
		}
		
		[GridCategory("Scan")]
		[Description("Bracketed")]
		[Gui.Design.DisplayName("\tBracketed")]
		public bool scanBracketed
		{
			get { return _scanBracketed; }
			set { _scanBracketed = value; }
		}
		[Description("Breakout")]
		[GridCategory("Scan")]
		[Gui.Design.DisplayName("Breakout")]
		public bool scanBreakout
		{
			get { return _scanBreakout; }
			set { _scanBreakout = value; }
		}

		[Browsable(false)]
			public string GetArtSignalText
		{

			get
			{
				
				// Besides returning the text, this writes the ArtSignalTrend field that
				// GetArtSignalTrend reads.
				string sig = ComputeSignalText(CurrentBarIndex, out ArtSignalTrend);
				return sig;
			}
		}
		[Browsable(false)]
		public string GetArtSignalTrend
		{


			get { return ArtSignalTrend.ToString(); }
			}


		internal string ComputeSignalText(int barIndex, out int ArtSignalTrend)
			{
			ArtSignalTrend = 0;
			log("GetArtSignal: barIndex {0}",barIndex);

			artText = "";
			// Insert(0) reverses the order in which patternsByBar is enumerated; if that order
			// runs by ascending bar, the list runs newest first.
			List<ARTInternalP.PatternEntry> list = new List<ARTInternalP.PatternEntry>();

			foreach (ARTInternalP.PatternEntry signal in InternalP.patternsByBar.Values)
			{
				log("Signal: {0} {1}", signal.BarIndex, signal.Signal);
				if (signal.BarIndex <= barIndex)
				{			
						list.Insert(0, signal);
				}
			}

			int SignalCount = 0, BearCount = 0, BullCount = 0;

			bool foundbase=false;
			// b0 becomes the first BearP or BullP in the list and is the base used for the trend
			// check.
			ARTInternalP.PatternEntry b0=null;
			foreach(ARTInternalP.PatternEntry signal in list)
			{
				if (signal.Signal == ArtSignalType.BearP && !foundbase)
				{
					b0=signal;foundbase=true;
				}
				else if (signal.Signal==ArtSignalType.BullP && !foundbase)
				{
					b0=signal;foundbase=true;
				}
				// A count grows only while it equals SignalCount, meaning every counted entry so
				// far is the same P type. For example, BearP, BearP, BullP gives BearCount 2, and
				// the BullP then breaks the loop.
				if (signal.Signal==ArtSignalType.BearP && scanBearish && BearCount==SignalCount) {BearCount++;}
				else if (signal.Signal==ArtSignalType.BullP && scanBullish && BullCount==SignalCount) {BullCount++;}
				else if (foundbase && SignalCount>0) break;

				// Unconfirmed entries do not raise SignalCount, so text is added for each leading
				// unconfirmed entry and for the first confirmed one.
				if (SignalCount==0)
				{
					if (signal.Signal==ArtSignalType.BearP && scanBearish && scanP) AddSignalText("Bear P");
					else if (signal.Signal==ArtSignalType.BullP && scanBullish && scanP) AddSignalText("Bull P");
					else if (signal.Signal==ArtSignalType.BearMP && scanBearish && scanMP) AddSignalText("Bear MP");
					else if (signal.Signal==ArtSignalType.BullMP && scanBullish && scanMP) AddSignalText("Bull MP");
					else if (signal.Signal==ArtSignalType.BearUnconfirmed && scanUnconfirmed && scanBearish) AddSignalText("Unconfirmed Bear P");
					else if (signal.Signal==ArtSignalType.BullUnconfirmed && scanUnconfirmed && scanBullish) AddSignalText("Unconfirmed Bull P");
					

				}
				if (signal.Signal!=ArtSignalType.BearUnconfirmed && signal.Signal!=ArtSignalType.BullUnconfirmed )
				{
					SignalCount++;
					// Any counted entry other than a P, such as an MP, ends the scan once a base
					// has been found.
					if (signal.Signal!=ArtSignalType.BullP  && signal.Signal!=ArtSignalType.BearP)
					{
						if (foundbase) break;
					}
				}

			}
			// Setting scanConsecutiveP to 0 turns both consecutive messages off.
			if (BullCount>=scanConsecutiveP && scanConsecutiveP>0){AddSignalText("Consecutive Bull P x {0}", BullCount);}
			if (BearCount>=scanConsecutiveP && scanConsecutiveP>0){AddSignalText("Consecutive Bear P x {0}", BearCount);}

			ARTInternalR.ReversalSignalEntry s = null;
			// Keeps the last entry in enumeration order that is at or before barIndex and has a
			// non-zero direction.
			foreach (ARTInternalR.ReversalSignalEntry setup in InternalR.patternsByBar.Values)
			{
				if (setup.BarIndex<=barIndex && setup.Direction!=0)
				{
					s=setup;
				}
			}
			if (s!=null)
			{
				if (s.Signal==1 && scan1B)
				{
					if (s.Direction==1 && scanBullish)
					{
						AddSignalText("Bull 1B");
					}
					else if (s.Direction==-1 && scanBearish)
					{
						AddSignalText("Bear 1B");

					}
				}
				if (s.Signal==2 && scan2B)
				{
					if (s.Direction==1 && scanBullish)
					{
						AddSignalText("Bull 2B");
					}
					else if (s.Direction==-1 && scanBearish)
					{
						AddSignalText("Bear 2B");

					}
					
				} 
			}
			// Moves the series to the clicked bar, so Low[i], High[i], MAX, MIN and Close[0] below
			// are read from there; it is put back before returning.
			int cb=Bars.CurrentBar;
			Bars.CurrentBar=barIndex;
			if (b0!=null) {
				ArtSignalTrend=(b0.Signal==ArtSignalType.BullP)?1:-1;
				// For each i below CurrentBar - b0.BarIndex, a Bull base is cancelled by any low
				// under its price and a Bear base by any high over it, which leaves the trend at
				// 0.
				for(int i=0;i<CurrentBar-b0.BarIndex;i++)
				{
					if (b0.Signal==ArtSignalType.BullP && Low[i]<b0.Price) { ArtSignalTrend=0;break;}
					if (b0.Signal==ArtSignalType.BearP && High[i]>b0.Price) { ArtSignalTrend=0;break;}
				}
			}
			double mxb, mnb;
			if (scanBracketed)
			{
				// Type 0 is the bracket ending at the clicked bar; type 1 ends one bar earlier, so
				// a breakout compares Close[0] with the range before it.
				GetBrackets(barIndex,0,out mxb,out mnb);
				if (!double.IsNaN(mxb) && !double.IsNaN(mnb))
				{
					// Spans BracketLength bars back from the clicked bar's offset.
					po.AddLine("bracket_top",po.CurrentBar-barIndex+BracketLength,mxb,po.CurrentBar-barIndex,mxb,System.Drawing.Color.Blue);
					po.AddLine("bracket_bot",po.CurrentBar-barIndex+BracketLength,mnb,po.CurrentBar-barIndex,mnb,System.Drawing.Color.Blue);
					if ((mxb-mnb)<filterBracketSize*mxb/100) AddSignalText("Bracketed");
					
				}
			}
			if (scanBreakout)
			{
				GetBrackets(barIndex,1,out mxb,out mnb);
				if (!double.IsNaN(mxb) && !double.IsNaN(mnb))
				{
					po.AddLine("bracket_top_bo",po.CurrentBar-barIndex+BracketLength+1,mxb,po.CurrentBar-barIndex+1,mxb,System.Drawing.Color.Red);
					po.AddLine("bracket_bot_bo",po.CurrentBar-barIndex+BracketLength+1,mnb,po.CurrentBar-barIndex+1,mnb,System.Drawing.Color.Red);
					
					if ((mxb-mnb)<filterBracketSize*mxb/100) 
					{	
						if (Close[0]>mxb && scanBullish)AddSignalText("Bull Breakout");
						if (Close[0]<mnb && scanBearish)AddSignalText("Bear Breakout");
					} 
				}

			}
			Bars.CurrentBar=cb;
			return artText;
		}
		private void GetBrackets(int FromBar, int bType, out double max, out double min)
		{
			max = double.NaN;
			min = double.NaN;
			// At bar 0 there is no earlier bar for type 1, so both values stay NaN and the callers
			// draw and report nothing.
			if (FromBar>bType)
			{
				max= MAX(High,BracketLength)[bType];
				min= MIN(Low,BracketLength)[bType];
			} 
		}

		private void AddSignalText(string format, params object[] args)
		{
			// Separates entries with ", ", for example "Bull P, Bracketed".
			if (artText.Length > 0)
			{
				artText += ", ";
			}
			artText += string.Format(format, args);
		}

		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("Min Score")]
		[Description("Min Score")]
		public int MinScore
		{
			get { return _minScore; }
			// Values below 1 are raised to 1.
			set { _minScore = Math.Max(1, value); }
		}
		#endregion Properties

	}
}
