/*
 * Finds stretches where four times a 20-bar close standard deviation stays under a tick threshold,
 * then arms a short setup and places a stop below the lowest low once that width grows into a
 * middle range. OnBarUpdate runs once per closed bar and keeps state between bars in fields. The
 * previous bar's setup flag, stop price and fill flag decide whether the current low fills the
 * stop. An average of session ranges colors each stop or fill green or yellow against a level
 * below the session high. Lines, labels and alarms go into a PlotObjects store that Plot draws, or
 * to the platform alert and email.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
	#region Using declarations

	#endregion

	/// <summary>
	/// Marks short entry stops after a Bollinger Band squeeze starts to expand.
	/// </summary>
	[Description(" BB Expansion Short")]
	public class BBExpansionShort : Indicator, IndicatorHosting.IIndicatorHost
	{
		#region Variables

		/// <summary>
		/// Holds every line, label, alert and sound this indicator makes; it is created on the
		/// first bar update and drawn by Plot.
		/// </summary>
		private PlotObjects plotObject;
		
		/// <summary>
		/// One entry per new session, or per change of SessionHigh/SessionLow, averaged into
		/// dDailyRange.
		/// </summary>
		private List<double> lDailyRange = new List<double>();

		// Wizard generated variables
		private double numAtrsAboveHigh= 1; // Default setting for NumAtrsAboveHigh
		private int iquietBBWidth= 40; // Default setting for IquietBBWidth
		private int numBarsToDefineNarrowBB= 8; // Default setting for NumBarsToDefineNarrowBB
		private int ibbWidthLimit= 60; // Default setting for IbbWidthLimit
		private int barCountLimit= 20; // Default setting for BarCountLimit
		private int chartATRLength= 20; // Default setting for ChartATRLength
		private int dailyATRLength= 14; // Default setting for DailyATRLength
		private double atrPercent= 80; // Default setting for ATRPercent
		
		private bool alarmFirstBar= true; // Default setting for AlarmFirstBar
		private bool blockAlarmTimes= true; // Default setting for BlockAlarmTimes
		private TimeSpan noAlarmsStart = new TimeSpan(23, 00, 00); // Default setting for Time of day when alarms of the screen should be not generated
		private TimeSpan noAlarmsEnd = new TimeSpan(04, 00, 00); // Default setting for Time of day when alarms of the screen should be not generated
		private bool deleteNonEntries = true;// Default setting for DeleteNonEntries
		/// <summary>
		/// Average session range; -1 means none is computed yet, and the color checks skip it with
		/// &gt;= 0.
		/// </summary>
		private double	dDailyRange		= -1.0;
		/// <summary>
		/// How many ranges went into dDailyRange; colors apply only once this reaches
		/// DailyATRLength.
		/// </summary>
		private int dailyRangeCount;

		private StringFormat sf_topLeft = new StringFormat();
		private StringFormat sf_bottomCenter = new StringFormat();
		private StringFormat sf_bottomRight = new StringFormat();
		/// <summary>
		/// Tags of lines drawn for stops not yet filled, removed together by the cleanup near the
		/// end of OnBarUpdate.
		/// </summary>
		private List<string> removeShapes = new List<string>();

		/// <summary>
		/// Lowest low since the setup was armed; 99999 means none yet, so the first armed bar's low
		/// replaces it.
		/// </summary>
		private double stopBearEnhancement = 99999; // Default setting for StopBearEnhancement
		private double entryPrice;
		private double exitPrice;
		private Color entryColor = Color.LightGray;
		private Color alertColor = Color.Cyan;
		private string trendMark = "";
		private bool chartFootPrints = true;
		private bool enableAlertFlag = true;
		private string emailAdress= "";
		private string soundAlertName = "Alert4.wav";
		private double ActualUpM;

		private double bbIqBBWidth;
		private double bbWidth;
		private double bbIdcWidth;
		private double stopEntryLong;
		private double monitoredEntryPrice;
		private double monitoredSessionHigh;
		private double monitoredSessionLow;
		/// <summary>
		/// 1 when this bar produced a stop; set to 0 early in each update and copied into
		/// lastExitBar at the end.
		/// </summary>
		private int tradeOpen;
		/// <summary>
		/// Stops produced since the setup was last armed; new stops stop once it reaches
		/// barCountLimit.
		/// </summary>
		private int qualifiedBars;
		private bool enableEntrySetup;
		private bool enableTrade;
		private bool longDeCT;
		private bool enableAlert = true;
		/// <summary>
		/// True when the next stop must create a new price label rather than move the existing one.
		/// </summary>
		private bool plotManualEntry = true;
		private PlotObjects.LineObject lineEntryPlotLong;
		private PlotObjects.TextObject rectanglePlotLongEntry;
		private PlotObjects.TextObject lastPlotLongEntry;

		
		/// <summary>
		/// CalculateOnBarClose makes OnBarUpdate run once per completed bar, which the previous-bar
		/// fields written at its end rely on; the three alignments feed circleSetHoriVert.
		/// </summary>
		protected override void Initialize()
		{
            Name = " BB Expansion Short";
            sf_topLeft.Alignment = StringAlignment.Near;
            sf_bottomCenter.Alignment = StringAlignment.Center;
            sf_bottomRight.Alignment = StringAlignment.Far;

            //			  --- DO NOT modify below this line ---
            CalculateOnBarClose = true;
            Overlay = true;
            if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
            {
                VendorLicense("Telnenix", "", "www.telnenix.example", "support@telnenix.example");
            }
            //			  --- DO NOT modify above this line ---

		}
		#endregion

		#region Properties
        
        // Wizard generated variables
	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("1) Num Atrs Below Low")]
		[Description("NumAtrsAboveHigh")]   
		public double NumAtrsAboveHigh
		{
			// Multiple of the chart ATR subtracted from the lowest armed low to place the stop.
			get { return numAtrsAboveHigh; }
			set { numAtrsAboveHigh = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("2) I Quiet BB Width")]
		[Description("IquietBBWidth")]   
		public int IquietBBWidth
		{
			// Width in ticks under which a bar counts as narrow; 40 ticks at a 0.25 tick size is
			// 10.0.
			get { return iquietBBWidth; }
			set { iquietBBWidth = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("3) Num Bars To Define Narrow BB")]
		[Description("NumBarsToDefineNarrowBB")]   
		public int NumBarsToDefineNarrowBB
		{
			// Count the narrow-bar counter must report to arm the setup; also passed to that
			// counter when it is built.
			get { return numBarsToDefineNarrowBB; }
			set { numBarsToDefineNarrowBB = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("4) I BB Width Limit")]
		[Description("IbbWidthLimit")]   
		public int IbbWidthLimit
		{
			// Width in ticks: stops form only while width is above the quiet threshold and below
			// this, and any width above it resets the setup.
			get { return ibbWidthLimit; }
			set { ibbWidthLimit = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("5) Bar Count Limit")]
		[Description("BarCountLimit")]   
		public int BarCountLimit
		{
			// Most stops one armed setup can produce.
			get { return barCountLimit; }
			set { barCountLimit = value; }
		}

	[GridCategory("Alarm")]
        [Gui.Design.DisplayName("6) Email Address")]
		[Description("Email Address")]   
		public string EmailAdress
		{
			get { return emailAdress; }
			set { emailAdress = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("6) Chart ATRL ength")]
		[Description("ChartATRLength")]   
		public int ChartATRLength
		{
			// Bars in the SMA of true range that sets the stop distance.
			get { return chartATRLength; }
			set { chartATRLength = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("7) Daily ATR Length")]
		[Description("DailyATRLength")]   
		public int DailyATRLength
		{
			// At 0 or below the whole session range block is skipped.
			get { return dailyATRLength; }
			set { dailyATRLength = value; }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("8) ATR Percent")]
		[Description("ATRPercent")]   
		public double ATRPercent
		{
			// Percent of the average range subtracted from the session high; 80% of a range of 20
			// with a high of 100 gives 84.
			get { return atrPercent; }
			set { atrPercent = value; }
		}

	[GridCategory("Alarm")]
        [Gui.Design.DisplayName("1) Alarm First Bar")]
		[Description("AlarmFirstBar")]   
		public bool AlarmFirstBar
		{
			// When on, the first stop of a setup raises an alarm; later stops only move the label.
			get { return alarmFirstBar; }
			set { alarmFirstBar = value; }
		}

	[GridCategory("Alarm")]
        [Gui.Design.DisplayName("2) Block Alarm Times")]
		[Description("BlockAlarmTimes")]   
		public bool BlockAlarmTimes
		{
			// When on, enableAlert is recomputed every bar from the window; when off, it keeps its
			// last value.
			get { return blockAlarmTimes; }
			set { blockAlarmTimes = value; }
		}

	[GridCategory("Alarm")]
        [Gui.Design.DisplayName("3) No Alarms Start")]
		[Description("noAlarmsStart")]
		public string NoAlarmsStart
		{
			get { return noAlarmsStart.ToString(); }
			// Kept as text; TimeSpan.Parse throws on text it can't read, and the old value stays.
			set { noAlarmsStart = TimeSpan.Parse(value); }
		}

	[GridCategory("Alarm")]
        [Gui.Design.DisplayName("4) No Alarms End")]
		[Description("noAlarmsEnd")]
		public string NoAlarmsEnd
		{
			get { return noAlarmsEnd.ToString(); }
			set { noAlarmsEnd = TimeSpan.Parse(value); }
		}

	[GridCategory("Parameters")]
        [Gui.Design.DisplayName("9) Delete Non Entries")]
		[Description("DeleteNonEntries")]   
		public bool DeleteNonEntries
		{
			get { return deleteNonEntries; }
			set { deleteNonEntries = value; }
		}

		[Browsable(false)]
		public double SessionHigh
		{
			// NaN until set from outside; once both are numbers they replace the previous session
			// bar as the range source.
			get { return sessionHigh; }
			set { sessionHigh = value; }
		}

		[Browsable(false)]
		public double SessionLow
		{
			get { return sessionLow; }
			set { sessionLow = value; }
		}

		#endregion
		
		#region OnBarUpdate
	
        /// <summary>
        /// 1 on bars whose width is under the quiet threshold, 0 otherwise; read by bbIbbPeak.
        /// </summary>
        private DataSeries insideBBIndicator; 
        private MACDPeak.DotCounter bbIbbPeak;

		private double sessionHigh = double.NaN;
		private double lastDailyATR  = double.NaN;
        
		private double sessionLow = double.NaN; 
		private double lastDailyATRLow =  double.NaN;
        /// <summary>
        /// CurrentBar of the last fill; 0 means none, which turns off the 20-bar follow-up drawing.
        /// </summary>
        private int lastEntryBar;
        /// <summary>
        /// Holds the previous bar's tradeOpen.
        /// </summary>
        private int lastExitBar;

        BBExpansionShort.VarianceCalculator iBB_Width;      // InsideBollingerBand

        /// <summary>
        /// True range per bar, averaged into ActualUpM.
        /// </summary>
        DataSeries dsChartRange;   // DataSeries
		
		/// <summary>
		/// Order matters: lastExitBar, exitPrice and longDeCT are read as the previous bar's values
		/// in the fill check and only overwritten in the last lines.
		/// </summary>
		protected override void OnBarUpdate()
		{
			double d;
			//------------------------------------------------------------------
            if (insideBBIndicator == null)
            {
                // Series and helpers are built on the first call and reused after.
                insideBBIndicator = new DataSeries(this);
                bbIbbPeak = new MACDPeak.DotCounter(this, insideBBIndicator, numBarsToDefineNarrowBB);

                // The variance period is fixed at 20, whatever the parameters say.
                iBB_Width = new VarianceCalculator(this, Close, 20);    // InsideBollingerBand( 20, 2 )

                // ChartATRLengthChartRange DataSeries
                dsChartRange = new DataSeries(this);
            }

            if (CurrentBar == 0)
            {
                // The first bar has no prior close, so its range is high minus low.
                dsChartRange.Set(High[0] - Low[0]);
            }
            else
            {
                double TR = (High[0] - Low[0]);
                // True range: the largest of high-low and the gaps to the prior close; high 105,
                // low 101, prior close 98 gives 7.
                TR = Math.Max(Math.Abs(Low[0] - Close[1]), Math.Max((High[0] - Low[0]), Math.Abs(High[0] - Close[1])));
                dsChartRange.Set(TR);
            }
			
			//------------------------------------------------------------------
			
			if(CurrentBar == 328)
			{
				debugTag = 4;
			}
			
	
			if(plotObject == null)
			{
				// IsTracking takes solraRiaEnabled only here, at creation.
				plotObject = new PlotObjects(this, ChartControl);
				plotObject.IsTracking = solraRiaEnabled;
				plotObject.ClearObjects();
			}
			
			plotObject.SetBar(CurrentBar);
			// The first ten bars only record true range and the plot bar.
			if(CurrentBar < 10)
				return;
				
			double tickSize = TickSize;
			
			bbIqBBWidth = iquietBBWidth * tickSize;
			bbWidth = ibbWidthLimit * tickSize;  // for setup 3
			
			double d1 = iBB_Width.ComputeVariance();
			double insBB;
			// A variance of 0, as on the first bar, gives a width of 0.
			if(d1 > 0) {
				insBB = Math.Sqrt(d1);
			} else {
				insBB = 0;
			}
			
			tradeOpen = 0;
	                        
		
			bbIdcWidth = StdDev(20)[0] * 4;
			// Four standard deviations, the gap between two-sigma bands; a deviation of 0.5 gives
			// 2.0.
			bbIdcWidth = insBB * 4;
			
	
			if (CurrentBar == 100) 
			{
			  debugTag = 5;
			}
	
			ActualUpM = this.SMA(dsChartRange, chartATRLength)[0];
			
			if(dailyATRLength > 0) {
				bool b = false;
				d = 0;
				// x == x is false only for NaN, so both session values must be set.
				if((SessionHigh == SessionHigh) && (SessionLow == SessionLow)) 
				{
					d = SessionHigh - SessionLow;
					// A range is added only when either value changes, so bars of one unchanged
					// session add one entry.
					if((SessionLow  != lastDailyATRLow) || (SessionHigh != lastDailyATR))
					{
						b = true;
						lastDailyATRLow  = SessionLow;
						lastDailyATR  = SessionHigh;
					}
				} else if(Bars.GetSessionBar(1) != null)
				{
					// Otherwise a range is taken on the first bar of each session, from the
					// previous session bar.
					b = (Bars.BarsSinceSession == 0);
					
					d = Bars.GetSessionBar(1).High - Bars.GetSessionBar(1).Low;
				}
					
				if(b)
				{
					lDailyRange.Add(d);
					int z = dailyATRLength;
					int ct = 0;
					double sum = 0;
					// Sums the newest entries, at most dailyATRLength of them and skipping the
					// oldest since n < Count; with 3 entries and length 14, ct is 2.
					for(int n = 1; n < z + 1; n++) {
						if(n < lDailyRange.Count) {
							ct++;
							sum += lDailyRange[lDailyRange.Count - n];
						}
					}
					double dailyAverage = sum / ct;
					
					dDailyRange = dailyAverage;
					dailyRangeCount = ct;
					
					monitoredEntryPrice = monitoredSessionLow + dDailyRange * atrPercent / 100;
				}

				// if we are synthesizing the session high/low, then we will record this so we don't prematurely compute the daily range on a partial day.
				if(b && (Close[1] > 0))
				{
					// Session extremes restart from the prior close and this bar; prior close 53
					// and a bar of 49 to 52 give high 53, low 49.
					if(Close[1] > High[0])
						monitoredSessionHigh = Close[1];
					else
						monitoredSessionHigh = High[0];
					if(Close[1] < Low[0])
						monitoredSessionLow = Close[1];
					else
						monitoredSessionLow = Low[0];
				
					// Replaces the level set from the session low above, measuring down from the
					// new high.
					monitoredEntryPrice = monitoredSessionHigh - dDailyRange * atrPercent / 100;
				}
				// Extends the extremes; the entry level moves only on new highs.
				if(monitoredSessionHigh > 0)
				{
					if(High[0] > monitoredSessionHigh)
					{
						monitoredSessionHigh = High[0];
						monitoredEntryPrice = monitoredSessionHigh - dDailyRange * atrPercent / 100;
					}
					if(Low[0] < monitoredSessionLow)
						monitoredSessionLow = Low[0];
				}

			}
			
			
			if(blockAlarmTimes)
			{
				bool b;
				// Equal bounds never block. With start later than end, as the defaults, alerts
				// need TimeGT(end) and TimeLE(start); with start earlier, either one.
				if(noAlarmsEnd == noAlarmsStart)
					b = true;
				else if(noAlarmsStart > noAlarmsEnd && TimeGT(noAlarmsEnd) && TimeLE(noAlarmsStart))
					b = true;
				else if(noAlarmsStart < noAlarmsEnd)
					b = TimeGT(noAlarmsEnd) || TimeLE(noAlarmsStart);
				else
					b =  false;
					
				enableAlert = b;
			}
			
			insideBBIndicator.Set(bbIdcWidth < bbIqBBWidth ? 1 : 0);	// mark the iquietBBWidth in the indicator
			
			int iBBPeak = bbIbbPeak.CountActiveDots();
			
			CheckTsDebug(4.1, (bbIdcWidth < bbIqBBWidth ? 1 : 0));
			
			CheckTsDebug(3.1,iBBPeak);
			CheckTsDebug(3.2,stopBearEnhancement);
			CheckTsDebug(3.3,bbIdcWidth);
			CheckTsDebug(3.4,bbIqBBWidth);
			CheckTsDebug(3.5,bbIdcWidth);
			CheckTsDebug(3.6,bbWidth);
			// Arms, or rearms with the count reset, when the counter reports exactly
			// NumBarsToDefineNarrowBB.
			if( iBBPeak == numBarsToDefineNarrowBB) 
			{
				enableEntrySetup = true;
				qualifiedBars = 0;
			}
			
			if(enableEntrySetup)
			{
				// Tracks the lowest low since the last reset. It starts at, and is reset to, 99999, so the
				// first armed bar takes its own low.
				if(stopBearEnhancement > Low[0])
					stopBearEnhancement = Low[0];
				
				CheckTsDebug(6.1,High[0]);
				CheckTsDebug(6.2,stopBearEnhancement);
				CheckTsDebug(6.3,bbIdcWidth);
				CheckTsDebug(6.4,bbIqBBWidth);
				CheckTsDebug(6.5,bbWidth);
				CheckTsDebug(6.6,ActualUpM);
				// Lowest low 100, ATR 2 and multiple 1 give a stop of 98 before rounding.
				if(bbIdcWidth > bbIqBBWidth && bbIdcWidth < bbWidth && qualifiedBars < barCountLimit)
				{	
					stopEntryLong = RoundPrice(stopBearEnhancement - (ActualUpM * numAtrsAboveHigh));
					tradeOpen = 1;
					qualifiedBars++;
				}
			} 
			
			// A fill stays active only while stops keep forming.
			if(tradeOpen == 0 && enableTrade)
				enableTrade = false;
			
			// this is a clear out bar which everytime any keyword on the line turns on, it will disable any trade waiting to enter
			// or one that is waiting to stop off.
			if((bbIdcWidth > bbWidth ) || qualifiedBars > barCountLimit) {
				enableEntrySetup = false;
				qualifiedBars = 0;
				stopBearEnhancement = 99999;
			}
			
			// if a tradeOpen is true, then this is a new entry for this bar this this bar is not an order removal bar.
			if(enableTrade == false)
			{
				CheckTsDebug(2.1, lastExitBar);
				CheckTsDebug(2.2, exitPrice);
				CheckTsDebug(2.3, High[0]);
				// Fills when the previous bar had a stop, that bar was not itself a fill, and this
				// low reached its stop.
				if((lastExitBar == 1) && (longDeCT == false) && (Low[0] <= exitPrice))
				{
					enableTrade = true;
					
					if((Historical == false) && enableAlert) {
						postRecurringAlarm("BB Expansion New Short Entry at " +  FormatPrice(exitPrice));
					}

					lastEntryBar = CurrentBar;
					entryPrice = exitPrice;
					
					// Green when the fill is above monitoredEntryPrice, else yellow with a '*'
					// added to the label; skipped until enough ranges exist.
					if(dDailyRange >= 0 && dailyRangeCount >= DailyATRLength)
					{
						if(entryPrice > monitoredEntryPrice)
						{
							if(chartFootPrints == true)
								entryColor = Color.Green;
							if(enableAlertFlag == true)
							{
								alertColor = Color.Green;
								trendMark = "";
							}
						} else {
							if(chartFootPrints == true)
								entryColor = Color.Yellow;
							if(enableAlertFlag == true)
							{
								alertColor = Color.Yellow;
								trendMark = "*";
							}
						}
					}
					
					if(enableAlertFlag == true)
					{
						// The pending stop label turns red and moves to the fill bar and price.
						if( rectanglePlotLongEntry != null )
						{
							circleSetColor( rectanglePlotLongEntry, System.Drawing.Color.Red );
							circleSetLeftRight( rectanglePlotLongEntry, 0, entryPrice );
							
							if(trendMark.Length > 0)
								rectanglePlotLongEntry.Text += trendMark;
						}
					}
				
					if(chartFootPrints == true) {
						string lineName = "Line" + CurrentBar;
						lineEntryPlotLong = New_Line(lineName, 1, 0, entryPrice, Color.Red);
						
						// Queued with the stop lines, so the cleanup below can remove it too.
						if(deleteNonEntries)
							removeShapes.Add(lineName);
					}
				}
				
				if(enableTrade == false)	// didn't relist a trade to turn on one in this bar
				{
					if(tradeOpen == 1)
					{
						if(dDailyRange >= 0 && dailyRangeCount >= DailyATRLength)
						{
							// Same green or yellow test, made on the stop instead of a fill.
							if(stopEntryLong > monitoredEntryPrice)
							{
								if(chartFootPrints == true)
									entryColor = Color.Green;
								if(enableAlertFlag == true)
									alertColor = Color.Green;
							} else {
								if(chartFootPrints == true)
									entryColor = Color.Yellow;
								if(enableAlertFlag == true)
									alertColor = Color.Yellow;
							}
						}
						
						if(chartFootPrints== true) {
							string lineName = "Line" + CurrentBar;
							lineEntryPlotLong = New_Line(lineName, 1, 0, stopEntryLong, entryColor);
							
							if(deleteNonEntries)
								removeShapes.Add(lineName);
						}
						
						if(enableAlertFlag == true)
						{
							if(plotManualEntry)
							{
								// Alarms only on live bars inside the allowed window, and only for
								// a setup's first stop.
								if((Historical == false) && enableAlert && alarmFirstBar)
									postRecurringAlarm("BB Expansion New Short Entry Stop at " +  FormatPrice(stopEntryLong));

								rectanglePlotLongEntry = New_Circle(0, stopEntryLong, FormatPrice(stopEntryLong));
								if( rectanglePlotLongEntry != null )
								{
									circleSetColor( rectanglePlotLongEntry, alertColor );
									circleSetHoriVert( rectanglePlotLongEntry, 1, 1);
							
									plotManualEntry = false;
								}
							} else {
								// Later stops in the same run relabel and move the one label.
								if( rectanglePlotLongEntry != null ) {
									rectanglePlotLongEntry.Text =	FormatPrice(stopEntryLong);
									circleSetLeftRight( rectanglePlotLongEntry, 0, stopEntryLong);
									circleSetColor( rectanglePlotLongEntry, alertColor );
								}
							}
						}						
					} else {
						// A bar with no stop makes the next stop start a new label.
						if(!plotManualEntry)
							plotManualEntry = true;
					}
				} // else we just issued a trade didn't need to modify one
			} // else we have a lone entry and there is no need to modify it or sending new stops
			
			if(enableTrade || tradeOpen == 0) {
				// For up to 20 bars after a fill, excluding the fill bar, a red line is redrawn at
				// the fill price.
				if((lastEntryBar > 0) && ((CurrentBar - lastEntryBar) <= 20) && (CurrentBar > lastEntryBar)) {
					if(dDailyRange >= 0 && dailyRangeCount >= DailyATRLength)
					{
						if(entryPrice > monitoredEntryPrice)
						{
							if(chartFootPrints == true)
								entryColor = Color.Green;
							if(enableAlertFlag == true)
								alertColor = Color.Green;
						} else {
							if(chartFootPrints == true)
								entryColor = Color.Yellow;
							if(enableAlertFlag == true)
								alertColor = Color.Yellow;
						}
					}
					
					if(chartFootPrints == true) {
						string lineName = "Line" + CurrentBar;
						lineEntryPlotLong = New_Line(lineName, 1, 0, entryPrice, Color.Red);
					}
					
					if(enableAlertFlag == true) {
						if(rectanglePlotLongEntry != null)
							lastPlotLongEntry = rectanglePlotLongEntry;
						// Detaching makes the next stop create a fresh label, while
						// lastPlotLongEntry stays red at the fill.
						rectanglePlotLongEntry = null;
						if(lastPlotLongEntry != null)
						{
							circleSetColor( lastPlotLongEntry, Color.Red );
							circleSetLeftRight( lastPlotLongEntry, 0, entryPrice );
						}
					}
				}
			}

			if(CurrentBar == 823) {
				debugTag = 4;
			}

			// Runs when the previous bar had a stop, this bar has none and no fill is active.
			if(deleteNonEntries && (lastExitBar != 0) && (tradeOpen == 0) && !enableTrade && removeShapes.Count > 0) {
				if(rectanglePlotLongEntry != null)
					plotObject.RemoveByTag(rectanglePlotLongEntry.Tag);

				foreach(string name in removeShapes) {
					plotObject.RemoveByTag(name);
				}
				
				removeShapes.Clear();
			}
	
			// Saved last so the next bar sees them as previous-bar values.
			lastExitBar = tradeOpen;
			
			exitPrice = stopEntryLong;
			longDeCT = enableTrade;
		}
		#endregion
		
		void postRecurringAlarm(string action)
		{
			// The marker holds the bar time and instrument name and is used as the email subject.
			String idMarker = String.Format("Alert {0} {1}", Time[0], Bars.Instrument.FullName, Bars.Period.ToString());
			if(solraRiaEnabled)
			{	
				plotObject.RegisterObject(new PlotObjects.AlertObject(action, Color.White, Color.Red, idMarker));
				plotObject.RegisterObject(new PlotObjects.PlayObject(SoundAlertName));
			} else {
				// Platform alert with id BBshort, rearmed after 10 seconds.
				Alert("BBshort", Priority.Medium, action, SoundAlertName, 10, Color.White, Color.Red);
			}
			
			// Email is skipped when no address is set or on historical bars.
			if(EmailAdress.Length > 0 && !Historical)
				SendMail(EmailAdress, EmailAdress, idMarker, action);
		}

		[Description("Sound Alert File Name")]
		[GridCategory("Alarm")]
        [Gui.Design.DisplayName("5) Sound Alert File Name")]
        public string SoundAlertName
        {
            get { return soundAlertName; }
            set { soundAlertName = value; }
        }
        
        private PlotObjects.LineObject New_Line(string objectName, int left, int right, double price, Color color)
        {
            // Both ends share one price, so the line is horizontal, solid, width 2.
            PlotObjects.LineObject l = plotObject.AddStyledLine(objectName, left, price, right, price, color, DashStyle.Solid, 2);
            return l;
        }

		public override void Plot(Graphics graphics, Rectangle bounds,
		    double min, double max)
		{
			// The store draws after the base plots, so its objects sit on top.
			base.Plot(graphics, bounds, min, max);
			
			if(plotObject != null)
				plotObject.Plot(graphics, bounds, min, max);
		}
		
		#region plotObject helper routines
	
		private PlotObjects.TextObject New_Circle( int left, double top, String label )
		{
			// The tag is the bar number, so two labels made on one bar get the same tag.
			int bar = CurrentBar - left;
			PlotObjects.TextObject circle = plotObject.AddText(bar.ToString(), label, left, top, Color.Black);
			return circle;
		}

        private void circleSetColor(PlotObjects.TextObject text, Color color)
        {
            // Clears IsCreated and sets both TextColor and the brush, when one exists, before
            // committing.
            text.IsCreated = false;
            text.TextColor = color;
            if (text.TextBrush != null)
                text.TextBrush.Color = color;
            plotObject.CommitObject(text);
        }

        private void circleSetHoriVert(PlotObjects.TextObject text, int hori, int vert)
        {
            // 0 gives Near, 2 gives Center, anything else Far; the (1, 1) call uses Far for both.
            text.TextFormat = (hori == 0) ? sf_topLeft : (hori == 2) ? sf_bottomCenter : sf_bottomRight;
            StringFormat vertFormat = (vert == 0) ? sf_topLeft : (vert == 2) ? sf_bottomCenter : sf_bottomRight;
            text.LabelVerticalAlign = vertFormat.Alignment;
            plotObject.CommitObject(text);
        }

        private void circleSetLeftRight(PlotObjects.TextObject text, int left, double rendPrice)
        {
            // Start and end bar are both CurrentBar minus left, pinning the label to one bar.
            text.StartBar = CurrentBar - left;
            text.EndBar = CurrentBar - left;
            text.StartPrice = rendPrice;
            plotObject.CommitObject(text);
        }
		
		#endregion
        
        public void SetSolraRia()
        {
            solraRiaEnabled = true;
        }

		#region SolraRia
		/// <summary>
		/// When true, alarms go into plotObject as alert and sound objects instead of the platform
		/// Alert.
		/// </summary>
		internal bool solraRiaEnabled = true;
		
		public void ClearMouseClicks()
		{
		}
		public void SetMouseClick(int barNo, double price)
		{
		}
		
		[Browsable(false)]
		public PlotObjects PlotObject { 
		get { return plotObject; }
		}
		



		public void ButtonOp(string op)
		{
		}
		
		public Color GetPaintBarColor()
		{
			// Always blue, whatever the bar.
			return Color.Blue;
		}
		#endregion
        
        /// <summary>
        /// Computes the population variance of a series over the last min(period, BarIndex) values.
        /// </summary>
        internal class VarianceCalculator : IndicatorSupport.IndicatorAccessor
        {
            private IDataSeries from;
            private int periodVariable;
            private int barsAgo;
            private double sum;
            private double smaVal;
            internal VarianceCalculator(Indicator indicator, IDataSeries from, int periodVariable) : base(indicator)
            {
                this.from = from;
                this.periodVariable = periodVariable;
            }
            internal double ComputeVariance()
            {
                this.barsAgo = Math.Min(this.periodVariable, BarIndex);
                if (this.barsAgo > 0)
                {
                    // The mean is the SMA over the full period, even when fewer values are summed.
                    this.smaVal = host.SMA(this.from, this.periodVariable)[0];
                    this.sum = 0.0;
                    for (var barCount = 0; barCount <= barsAgo - 1; barCount++)
                    {
                        this.sum += Math.Pow((this.from[barCount] - this.smaVal), 2);
                    }

                    // Values 10 and 12 around a mean of 11 with barsAgo 2 give (1 + 1) / 2 = 1.
                    return this.sum / this.barsAgo;
                }
                // On the first bar BarIndex is 0, so the variance is 0.
                return 0;
            }
        }
        
        }
}
