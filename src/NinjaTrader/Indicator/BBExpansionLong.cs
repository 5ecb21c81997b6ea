/*
 * Looks for a long breakout from a narrow Bollinger-style width. On each closed bar it takes four
 * times the standard deviation of the last 20 closes as the width and counts the bars where that
 * width is under a tick-based quiet level. Once enough of those bars have built up, it tracks the
 * setup's highest high. While the width widens again but stays inside a second tick limit, it
 * posts a buy-stop at that high plus a multiple of the bar ATR, and a later bar whose high reaches
 * the posted stop counts as an entry. Stops and entries are drawn as lines and text through a
 * PlotObjects collection and coloured against a daily limit, which is the day's low plus a
 * percentage of the average daily range. Alerts go to chart objects or platform alerts, plus
 * email, and all state lives in fields that OnBarUpdate carries from bar to bar.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using System.Collections.Generic;
#endregion

// This namespace holds Indicators in this folder and is required. Do not change it.

namespace NinjaTrader.Indicator {
	[Description(" BB Expansion Long")]
	public class BBExpansionLong : Indicator, IndicatorHosting.IIndicatorHost {
		private PlotObjects plotObjects;
		private double tickSize;
		private double stopPrice;
		private double lastStopPrice;
		private double chartAtr;
		private int setupBarCount;
		private double widthLimit;
		private double bbWidth;
		private int entryBar;
		private bool entered;
		private bool lastEntered;
		private double entryPrice;
		private bool inSetup;
		private double dailyLimit;
		private double setupHigh;
		private double quietWidth;
		private double dayHigh;
		private double dayLow;
		private PlotObjects.LineObject lineObject;
		private int signal;
		private int lastSignal;
		private PlotObjects.TextObject stopText;
		private PlotObjects.TextObject lastStopText;
		private int dailyRangeCount;
		private DataSeries quietSeries;
		private MACDPeak.DotCounter quietCounter;
		private DeviationCalculator deviation;
		private DataSeries trueRange;
		[Gui.Design.DisplayName("1) Num Atrs Above High")]
		[Description("NumAtrsAboveHigh")]
		[GridCategory("Parameters")]
		public double NumAtrsAboveHigh {
			get { return numAtrsAboveHigh; }
			set { numAtrsAboveHigh = value; }
		}
		[Gui.Design.DisplayName("2) I Quiet BB Width")]
		[Description("IquietBBWidth")]
		[GridCategory("Parameters")]
		public int IquietBBWidth {
			get { return iquietBBWidth; }
			set { iquietBBWidth = value; }
		}
		[Description("NumBarsToDefineNarrowBB")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("3) Num Bars To Define Narrow BB")]
		public int NumBarsToDefineNarrowBB {
			get { return numBarsToDefineNarrowBB; }
			set { numBarsToDefineNarrowBB = value; }
		}
		[Description("IbbWidthLimit")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("4) I BB Width Limit")]
		public int IbbWidthLimit {
			get { return ibbWidthLimit; }
			set { ibbWidthLimit = value; }
		}
		[Gui.Design.DisplayName("5) Bar Count Limit")]
		[Description("BarCountLimit")]
		[GridCategory("Parameters")]
		public int BarCountLimit {
			get { return barCountLimit; }
			set { barCountLimit = value; }
		}
		[Gui.Design.DisplayName("6) Email Address")]
		[Description("Email Address")]
		[GridCategory("Alarm")]
		public string EmailAdress {
			get { return emailAddress; }
			set { emailAddress = value; }
		}
		[Description("ChartATRLength")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("6) Chart ATRL ength")]
		public int ChartATRLength {
			get { return chartATRLength; }
			set { chartATRLength = value; }
		}
		[Gui.Design.DisplayName("7) Daily ATR Length")]
		[GridCategory("Parameters")]
		[Description("DailyATRLength")]
		public int DailyATRLength {
			get { return dailyATRLength; }
			set { dailyATRLength = value; }
		}
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("8) ATR Percent")]
		[Description("ATRPercent")]
		public double ATRPercent {
			get { return atrPercent; }
			set { atrPercent = value; }
		}
		[Gui.Design.DisplayName("1) Alarm First Bar")]
		[GridCategory("Alarm")]
		[Description("AlarmFirstBar")]
		public bool AlarmFirstBar {
			get { return alarmFirstBar; }
			set { alarmFirstBar = value; }
		}
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("2) Block Alarm Times")]
		[Description("BlockAlarmTimes")]
		public bool BlockAlarmTimes {
			get { return blockAlarmTimes; }
			set { blockAlarmTimes = value; }
		}
		[Description("noAlarmsStart")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("3) No Alarms Start")]
		public string NoAlarmsStart {
			get { return noAlarmsStart.ToString(); }
			set { noAlarmsStart = TimeSpan.Parse(value); }
		}
		[GridCategory("Alarm")]
		[Description("noAlarmsEnd")]
		[Gui.Design.DisplayName("4) No Alarms End")]
		public string NoAlarmsEnd {
			get { return noAlarmsEnd.ToString(); }
			set { noAlarmsEnd = TimeSpan.Parse(value); }
		}
		[Gui.Design.DisplayName("9) Delete Non Entries")]
		[GridCategory("Parameters")]
		[Description("DeleteNonEntries")]
		public bool DeleteNonEntries {
			get { return deleteNonEntries; }
			set { deleteNonEntries = value; }
		}
		protected override void Initialize() {
			Name = " BB Expansion Long";
			nearFormat.Alignment = StringAlignment.Near;
			centerFormat.Alignment = StringAlignment.Center;
			farFormat.Alignment = StringAlignment.Far;
			// OnBarUpdate runs once per closed bar, so the signal, stop and entry state below
			// advance one bar at a time.
			CalculateOnBarClose = true;
			Overlay = true;
			if (NinjaTrader.Cbi.License.MachineId != _devMachineId) {
				VendorLicense("Telnenix", "", "www.telnenix.example", "support@telnenix.example");
			}
		}
		[Browsable(false)]
		public double SessionHigh {
			get { return sessionHigh; }
			set { sessionHigh = value; }
		}
		[Browsable(false)]
		public double SessionLow {
			get { return sessionLow; }
			set { sessionLow = value; }
		}
		protected override void OnBarUpdate() {
			// The helper series and counters are created on the first update and reused
			// afterwards; the quiet counter reads quietSeries, which is filled later on every bar.
			if (quietSeries == null) {
				quietSeries = new DataSeries(this);
				quietCounter = new MACDPeak.DotCounter(this,quietSeries,numBarsToDefineNarrowBB);
				deviation = new DeviationCalculator(this,Close,20);
				trueRange = new DataSeries(this);
			}
			if (CurrentBar==0) {
				trueRange.Set(High[0]-Low[0]);
			}
			else {
				// True range is the largest of high minus low and the gaps from the previous close
				// to this bar's high and low; e.g. H 10.5, L 10.0 and prior close 9.8 gives
				// max(0.5, 0.7, 0.2) = 0.7.
				double LastRange = High[0]-Low[0];
				LastRange = Math.Max(Math.Abs(Low[0]-Close[1]), Math.Max(LastRange,Math.Abs(High[0]-Close[1])));
				trueRange.Set(LastRange);
			}
			if (CurrentBar==597) {
				debugTag = 4.0;
			}
			if (plotObjects==null) {
				plotObjects = new PlotObjects(this,ChartControl);
				plotObjects.IsTracking = chartAlertsEnabled;
				plotObjects.ClearObjects();
			}
			plotObjects.SetBar(CurrentBar);
			// The first ten bars only record true range and set the plot bar; no width, setup or
			// signal is evaluated for them.
			if (CurrentBar<10)
				return;
			tickSize = TickSize;
			// Width thresholds are set in ticks and turned into price here; e.g. 40 ticks at a
			// 0.25 tick size gives a quiet width of 10.0.
			quietWidth = iquietBBWidth;
			quietWidth *= tickSize;
			widthLimit = ibbWidthLimit;
			widthLimit *= tickSize;
			double dVar = deviation.CalculateDeviation();
			double dVar_RootVar_TS;
			if (dVar>0.0) {
				dVar_RootVar_TS = Math.Sqrt(dVar);
			}
			else {
				dVar_RootVar_TS = 0.0;
			}
			signal = 0;
			bbWidth = StdDev(20)[0]*4.0;
			// This assignment is the width that is used: four times the square root of the
			// variance from DeviationCalculator. Zero or negative variance gives a width of 0.
			bbWidth = dVar_RootVar_TS*4.0;
			if (CurrentBar==100) {
				debugTag = 5.0;
			}
			chartAtr = SMA(trueRange,chartATRLength)[0];
			if (dailyATRLength>0) {
				bool isNewSession = false;
				double lastSessionRange = 0.0;
				// If SessionHigh and SessionLow have been set from outside, a new session is
				// detected by a change in either value. Otherwise the bar series' previous session
				// bar supplies the range, and the first bar of a session marks the change.
				double d = SessionHigh;
				double d2 = SessionLow;
				if (!double.IsNaN(d) && !double.IsNaN(d2)) {
					lastSessionRange = SessionHigh - SessionLow;
					if (lastSessionLow!=SessionLow || lastSessionHigh!=SessionHigh) {
						isNewSession = true;
						lastSessionLow = SessionLow;
						lastSessionHigh = SessionHigh;
					}
				}
				else if (Bars.GetSessionBar(1)!=null) {
					isNewSession = Bars.BarsSinceSession==0;
					lastSessionRange = Bars.GetSessionBar(1).High - Bars.GetSessionBar(1).Low;
				}
				if (isNewSession) {
					dailyRanges.Add(lastSessionRange);
					int n = dailyATRLength;
					int numBarsAdded = 0;
					double total = 0;
					// Averages the most recent ranges, up to dailyATRLength of them. The test
					// i<Count keeps index 0 out of the sum, so with 3 stored ranges and a length
					// of 14 only indices 2 and 1 are used and numBarsAdded is 2. With a single
					// stored range it is 0, and 0.0/0 makes the average NaN.
					for (int i=1; i<n+1; ++i) {
						if (i<dailyRanges.Count) {
							numBarsAdded++;
							total += dailyRanges[dailyRanges.Count-i];
						}
					}
					dailyRangeAverage = total / numBarsAdded;
					dailyRangeCount = numBarsAdded;
					// For example, a day low of 100, an average range of 2.5 and the default 80
					// percent give a limit of 100 + 2.5*0.8 = 102.0.
					dailyLimit = dayLow + (dailyRangeAverage * atrPercent*0.01);
				}
				// At a session change the day's high and low are seeded from this bar, stretched
				// to the prior close so that an overnight gap counts toward the day's range.
				if (isNewSession && Close[1]>0.0) {
					if (Close[1]>High[0]) {
						dayHigh = Close[1];
					}
					else {
						dayHigh = High[0];
					}
					if (Close[1]<Low[0]) {
						dayLow = Close[1];
					}
					else {
						dayLow = Low[0];
					}
					dailyLimit = dayLow+(dailyRangeAverage*atrPercent*0.01);
				}
				// After seeding, each new low lowers the daily limit with it; a new high only
				// updates dayHigh.
				if (dayHigh>0) {
					if (High[0]>dayHigh)
						dayHigh = High[0];
					if (Low[0]<dayLow) {
						dayLow = Low[0];
						dailyLimit = dayLow+(dailyRangeAverage*atrPercent*0.01);
					}
				}
			}
			if (blockAlarmTimes) {
				// Equal start and end times always allow alarms. Otherwise the clause used depends
				// on whether start is after end; with the defaults of 23:00 and 04:00, only the
				// middle clause can allow them. When blocking is off, alarmsAllowed keeps its last
				// value.
				alarmsAllowed = noAlarmsEnd == noAlarmsStart
					|| (noAlarmsStart > noAlarmsEnd && TimeGT(noAlarmsEnd) && TimeLE(noAlarmsStart))
					|| (noAlarmsStart < noAlarmsEnd && (TimeGT(noAlarmsEnd) || TimeLE(noAlarmsStart)));
			}
			quietSeries.Set(bbWidth<quietWidth ? 1 : 0);
			int nBarsSinceBBCompress = quietCounter.CountActiveDots();
			CheckTsDebug(4.1,bbWidth<quietWidth ? 1 : 0);
			CheckTsDebug(3.1,nBarsSinceBBCompress);
			CheckTsDebug(3.2,setupHigh);
			CheckTsDebug(3.3,bbWidth);
			CheckTsDebug(3.4,quietWidth);
			CheckTsDebug(3.5,bbWidth);
			CheckTsDebug(3.6,widthLimit);
			// A setup starts only on the bar where the counter reports exactly
			// numBarsToDefineNarrowBB, not on every bar past it. setupHigh is not cleared here,
			// only when a setup ends.
			if (nBarsSinceBBCompress==numBarsToDefineNarrowBB) {
				inSetup = true;
				setupBarCount = 0;
			}
			if (inSetup) {
				if (setupHigh<High[0])
					setupHigh = High[0];
				CheckTsDebug(6.1,High[0]);
				CheckTsDebug(6.2,setupHigh);
				CheckTsDebug(6.3,bbWidth);
				CheckTsDebug(6.4,quietWidth);
				CheckTsDebug(6.5,widthLimit);
				CheckTsDebug(6.6,chartAtr);
				// A signal needs the width to be back above the quiet level but still below the
				// limit. setupBarCount grows only on signal bars, so a setup can give at most
				// barCountLimit+1 signals before the reset below.
				if (bbWidth>quietWidth && bbWidth<widthLimit && setupBarCount<=barCountLimit) {
					// For example, a setup high of 1.2500, a chart ATR of 0.0020 and one ATR above
					// the high give a stop of 1.2520 before rounding.
					stopPrice = RoundPrice(setupHigh + chartAtr * numAtrsAboveHigh);
					if (CurrentBar==3489 && stopPrice==1.544) {
						debugTag = 456;
					}
					signal = 1;
					setupBarCount++;
				}
			}
			// An entry stays marked only while signals continue, so the first bar without a signal
			// clears it.
			if (signal==0 && entered) {
				entered = false;
			}
			// Leaving the setup clears setupHigh to 0, so the next setup tracks its high from
			// fresh bars.
			if (bbWidth>widthLimit || setupBarCount>barCountLimit) {
				inSetup = false;
				setupBarCount = 0;
				setupHigh = 0;
			}
			if (entered==false) {
				CheckTsDebug(2.1,lastSignal);
				CheckTsDebug(2.2,lastStopPrice);
				CheckTsDebug(2.3,High[0]);
				// now check if there has been a new entry
				if (lastSignal==1 && lastEntered==false && High[0]>=lastStopPrice) {
					entered = true;
					if (!Historical && alarmsAllowed) {
						RaiseAlert("BB Expansion New Long Entry at " + FormatPrice(lastStopPrice));
					}
					entryBar = CurrentBar;
					entryPrice = lastStopPrice;
					// Colouring needs more than dailyATRLength stored ranges. A stop below the
					// daily limit is green; otherwise it is yellow and the price text gets a "*"
					// suffix.
					if (dailyRangeAverage>=0 && dailyRangeCount>=dailyATRLength) {
						if (lastStopPrice < dailyLimit) {
							if (drawLines)
								lineColor = Color.Green;
							if (drawText) {
								textColor = Color.Green;
								priceSuffix = "";
							}
						}
						else {
							if (drawLines)
								lineColor = Color.Yellow;
							if (drawText) {
								textColor = Color.Yellow;
								priceSuffix = "*";
							}
						}
					}
					if (drawText && stopText!=null) {
						SetTextColor(stopText,Color.Blue);
						MoveText(stopText,0,lastStopPrice);
						if (priceSuffix.Length>0)
							stopText.Text = stopText.Text + priceSuffix;
					}
					if (drawLines) {
						// Lines are tagged by bar number. The post-entry line further down needs
						// CurrentBar > entryBar, so it never reuses this bar's tag.
						string str1 = "Line" + CurrentBar;
						lineObject = DrawLine(str1,1,0,lastStopPrice,Color.Blue);
						if (deleteNonEntries)
							lineIds.Add(str1);
					}
				}
				// While there is no entry, each signal bar draws a stop line. The first signal bar
				// of a run creates the price text and can raise the first-bar alert; later signal
				// bars move and retext that same object.
				if (entered==false) {
					if (signal==1) {
						if (dailyRangeAverage>=0 && dailyRangeCount>=dailyATRLength) {
							if (stopPrice < dailyLimit) {
								if (drawLines)
									lineColor = Color.Green;
								if (drawText)
									textColor = Color.Green;
							}
							else {
								if (drawLines)
									lineColor = Color.Yellow;
								if (drawText)
									textColor = Color.Yellow;
							}
						}
						// draw line
						if (drawLines) {
							string str1 = "Line" + CurrentBar;
							lineObject = DrawLine(str1,1,0,stopPrice,lineColor);
							if (deleteNonEntries)
								lineIds.Add(str1);
						}
						if (drawText) {
							if (firstStopBar) {
								if (!Historical && alarmsAllowed && alarmFirstBar) {
									string s ="BB Expansion New Long Entry Stop at " + FormatPrice(stopPrice); 
									RaiseAlert(s);
								}
								stopText = DrawText(0, stopPrice, FormatPrice(stopPrice));
								if (stopText!=null) {
									SetTextColor(stopText,textColor);
									SetTextAlignment(stopText,1,1);
									firstStopBar = false;
								}
							}
							else if (stopText!=null) {
								// existing object, simply update
								stopText.Text = FormatPrice(stopPrice);
								MoveText(stopText,0, stopPrice);
								SetTextColor(stopText,textColor);
							}
						}
					}
					else if (!firstStopBar) {
						firstStopBar = true;
					}
				}
			}
			if (entered || signal==0) {
				// For up to 20 bars after the entry bar, a blue line is drawn at the entry price.
				// The stop text is moved along to the current bar and kept as lastStopText, while
				// stopText is set to null.
				if (entryBar>0 && CurrentBar-entryBar<=20 && CurrentBar>entryBar) {
					if (dailyRangeAverage>=0 && dailyRangeCount>=dailyATRLength) {
						if (entryPrice < dailyLimit) {
							if (drawLines)
								lineColor = Color.Green;
							if (drawText)
								textColor = Color.Green;
						}
						else {
							if (drawLines)
								lineColor = Color.Yellow;
							if (drawText)
								textColor = Color.Yellow;
						}
					}
					if (drawLines) {
						string str1 = "Line" + CurrentBar;
						lineObject = DrawLine(str1,1,0,entryPrice,Color.Blue);
					}
					if (drawText) {
						if (stopText!=null)
							lastStopText = stopText;
						stopText = null;
						if (lastStopText!=null) {
							SetTextColor(lastStopText,Color.Blue);
							MoveText(lastStopText,0,entryPrice);
						}
					}
				}
			}
			if (CurrentBar==823) {
				debugTag = 4.0;
			}
			// When a signal run ends without an entry, the run's stop text and every line tagged
			// since the last clear are removed from the plot objects.
			if (deleteNonEntries && lastSignal!=0 && signal==0 && !entered && lineIds.Count>0) {
				if (stopText!=null)
					plotObjects.RemoveByTag(stopText.Tag);
				foreach (string id in lineIds)
					plotObjects.RemoveByTag(id);
				lineIds.Clear();
			}
			// These carry this bar's results forward for the entry check on the next bar.
			lastSignal = signal;
			lastStopPrice = stopPrice;
			lastEntered = entered;
		}

		private void RaiseAlert(string message) {
			// The subject holds the bar time and the instrument name.
			string subject = string.Format("Alert {0} {1}", Time[0], Bars.Instrument.FullName, Bars.Period.ToString());
			// With chart alerts enabled, the alert and the sound are registered as plot objects;
			// otherwise the platform Alert is used with a 10-second re-arm. Email goes out only on
			// live bars and only when an address is set.
			if (chartAlertsEnabled) {
				plotObjects.RegisterObject(new PlotObjects.AlertObject(message, Color.White, Color.Blue, subject));
				plotObjects.RegisterObject(new PlotObjects.PlayObject(soundAlertName));
			}
			else {
				Alert("BBlong", Priority.Medium, message, soundAlertName, 10, Color.White, Color.Blue);
			}
			if (EmailAdress.Length>0 && !Historical) {
				SendMail(EmailAdress, EmailAdress, subject, message);
			}
		}
		
		private List<double> dailyRanges = new List<double>();
		private StringFormat nearFormat = new StringFormat();
		private StringFormat centerFormat = new StringFormat();
		private StringFormat farFormat = new StringFormat();
		private List<string> lineIds = new List<string>();
		private double numAtrsAboveHigh = 1;
		private int iquietBBWidth = 40;
		private int numBarsToDefineNarrowBB = 8;
		private int ibbWidthLimit = 60;
		private int barCountLimit = 20;
		private int chartATRLength = 20;
		private int dailyATRLength = 14;
		private double atrPercent = 80;
		private bool alarmFirstBar = true;
		private bool blockAlarmTimes = true;
		private TimeSpan noAlarmsStart = new TimeSpan(23,0,0);
		private TimeSpan noAlarmsEnd = new TimeSpan(4,0,0);
		private bool deleteNonEntries = true;
		private bool firstStopBar = true;
		private double dailyRangeAverage = -1;
		private bool alarmsAllowed = true;
		private Color lineColor = Color.LightGray;
		private Color textColor = Color.Cyan;
		private string priceSuffix = "";
		private bool drawLines = true;
		private bool drawText = true;
		private string emailAddress = "";
		private double sessionHigh = Double.NaN;
		private double lastSessionHigh = Double.NaN;
		private double sessionLow = Double.NaN;
		private double lastSessionLow = Double.NaN;
		
		#region Sound Alert Interface Methods
		private string soundAlertName = "Alert4.wav";
		
		[Gui.Design.DisplayName("5) Sound Alert File Name")]
		[GridCategory("Alarm")]
		[Description("Sound Alert File Name")]
		public string SoundAlertName
		{
			get{return soundAlertName;}
			set{soundAlertName=value;}
		}
		
		#endregion
		internal bool chartAlertsEnabled=true;
		/// <summary>
		/// Start and end price are both pr, so the line is horizontal, two units long in bar terms,
		/// and drawn with a solid style.
		/// </summary>
		private PlotObjects.LineObject DrawLine(string id,int width,int barsago,double pr,Color color) {
			PlotObjects.LineObject Line = plotObjects.AddStyledLine(id,width,pr,barsago,pr,color,DashStyle.Solid,2.0);
			return Line;
		}
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max) {
			// Plot objects are painted after the base plot, so lines and text sit on top of it.
			base.Plot(graphics,bounds,min,max);
			if(plotObjects!=null) {
				plotObjects.Plot(graphics,bounds,min,max);
			}
		}
		
		private PlotObjects.TextObject DrawText(int barsAgo,double pr ,string str) {
			// The text object is tagged with its absolute bar number, which the deletion step
			// above uses through stopText.Tag.
			PlotObjects.TextObject hline = plotObjects.AddText((CurrentBar-barsAgo).ToString(),str,barsAgo,pr,Color.Black);
			return hline;
		}
		
		private void SetTextColor(PlotObjects.TextObject hline,Color color) {
			// The colour is set on the object and on its brush, if one exists, before the object
			// is committed again.
			hline.IsCreated = false;
			hline.TextColor = color;
			if(hline.TextBrush!=null) {
				hline.TextBrush.Color = color;
			}
			plotObjects.CommitObject(hline);
		}
		private void SetTextAlignment(PlotObjects.TextObject hline,int horalign,int veralign) {
			// Alignment code 0 maps to near, 2 to center and anything else to far, so the call
			// with (1,1) gives far alignment on both axes.
			hline.TextFormat = (horalign == 2 ? centerFormat : horalign == 0 ? nearFormat : farFormat);
			StringFormat align = (veralign == 2 ? centerFormat : veralign == 0 ? nearFormat : farFormat);
			hline.LabelVerticalAlign = align.Alignment;
			plotObjects.CommitObject(hline);
		}
		private void MoveText(PlotObjects.TextObject hline,int n,double pr) {
			// Start and end bar are pinned to the same bar, n bars back from the current one, at
			// the new price.
			hline.StartBar=CurrentBar-n;
			hline.EndBar=CurrentBar-n;
			hline.StartPrice=pr;
			plotObjects.CommitObject(hline);
		}
		public void SetSolraRia() {
			// Sends later alerts through chart plot objects instead of the platform Alert.
			chartAlertsEnabled=true;
		}

		[Browsable(false)]
		public PlotObjects PlotObject {
			get { return plotObjects; }
		}
		public void ClearMouseClicks() {
		}
		public void SetMouseClick(int barNo,double price) {
		}
		public void ButtonOp(string op) {
		}
		public Color GetPaintBarColor( ) {
			return Color.Blue;
		}
		internal class DeviationCalculator : IndicatorSupport.IndicatorAccessor {
			internal DeviationCalculator(Indicator indicator,IDataSeries series,int period) : base(indicator) {
				this.series = series;
				this.period = period;
			}
			private IDataSeries series;
			private int period;
			private int count;
			private double sumSquares=0.0;
			private double mean=0.0;
				internal double CalculateDeviation() {
					// Uses the smaller of period and BarIndex as the number of bars. The mean
					// comes from a full-period SMA, and the squared deviations over those bars are
					// divided by the count, giving a population variance. With a count of 0 it
					// returns 0, and the width computed from it is then 0.
					count = Math.Min(period,BarIndex);
					if(count>0) {
						mean = host.SMA(series,period)[0];
						sumSquares =0.0;
						for(int jdx=0;jdx<=count-1;jdx++) {
							sumSquares += Math.Pow(series[jdx]-mean,2.0);
						}
						return (double)sumSquares/count;
					}
					return 0.0;
				}
		}
	}
}
