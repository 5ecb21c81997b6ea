/*
 * Marks sell dots above price bars where the MACD histogram has turned down from a positive peak,
 * and raises alerts for them. Each closed bar runs OnBarUpdate, which first ages the two
 * alternating validation levels and removes a dot whose level is not reached within ValidateBars
 * bars. It then computes the histogram, a three-stage DEMA chain over the RSI of the mid price and
 * a DMI buy test, and places at most one dot per histogram peak. Dot colours are stored as ARGB
 * values in a series that Plot reads back to paint each dot, while SendAlert goes through po or
 * the platform Alert, with optional email. The nested helpers read the host's bars through
 * BarIndex and must be called once per bar in the order OnBarUpdate uses.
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

using NinjaTrader.Indicator;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Places sell dots at MACD histogram peaks, with validation levels and alarms.
	/// </summary>
	[Description("MACDPeak")]
	public class MACDPeak : TelnenixStopTargetLines, IndicatorHosting.IIndicatorHost
	{
        #region Variables
        /// <summary>
        /// Carries the peak-trip flag from one bar to the next. OnBarUpdate copies it into a local
        /// at the start and writes it back at the end. It starts true.
        /// </summary>
        private bool condition1 = true;
        /// <summary>
        /// Two slots, chosen by tempInt, each track one pending dot. barIn counts bars since the
        /// dot while its level is untouched, with 0 meaning the slot is idle. Val is the level
        /// under the dot's low. barOut holds how many bars back the drawn level must be erased on
        /// the next bar.
        /// </summary>
        private int[] validationDotsBarIn = new int[2];
        private double[] validationDotVal = new double[2];
        private double[] validationDotStopLoss = new double[2];
        private double[] validationDotEntry = new double[2];
        private int[] validationDotsBarOut = new int[2];
        /// <summary>
        /// These thresholds are entered in ticks and multiplied by TickSize on every bar. For
        /// example, with TickSize 0.0001 a MACDNoise of 1 becomes 0.0001 in histogram units.
        /// </summary>
        private double macdNoise = 1; //ticks
        private double deltaTripVal = 0.5; //ticks
        private int dotLoc = 15; //ticks
        private bool alarmGrayDots = true;
        private bool blockAlarmTimes = true;
        /// <summary>
        /// Alarm-blocking window given as time of day. The defaults span midnight to 06:00, and
        /// equal start and end values turn blocking off.
        /// </summary>
        private TimeSpan noAlarmsStart = new TimeSpan(00, 00, 00);
        private TimeSpan noAlarmsEnd = new TimeSpan(06, 00, 00);
        /// <summary>
        /// A dot whose validation level is not reached by a bar's low within this many bars is
        /// removed.
        /// </summary>
        private int validateBars = 5;
        private int validatePips = 1;
        private bool validationDots = true;
        private bool backtest;
        private Color whiteDotColor = Color.Black;
        private DataSeries MidPrice;
        private DataSeries rsiMidPrice;
        /// <summary>
        /// MACD fast and slow periods. The separate signal EMA over the MACD uses macdSmooth.
        /// </summary>
        private int macdFast = 12, macdSlow = 26;
        private int macdSmooth = 9;
        private MACD macd;
        private EMA macdSignal;
        private DataSeries macdHistogram;
        /// <summary>
        /// Largest histogram value over the current run of histogramCount bars. histogramCount
        /// counts bars since the histogram last fell below the noise level.
        /// </summary>
        private double histogramPeak;
        private int histogramCount;
        /// <summary>
        /// Number of dots placed since the last histogram reset. A value of 1 or more blocks
        /// further dots until the histogram rises above its value two bars earlier.
        /// </summary>
        private int histCount;
        /// <summary>
        /// Lower-wick size in ticks at or below which the validation level is pushed at least three
        /// ticks under the low.
        /// </summary>
        private int validWickTopPips = 3;
        /// <summary>
        /// Level the smoothed RSI chain must exceed for a white dot when useColors is set. RSI
        /// values run from 0 to 100, so this is compared on that scale.
        /// </summary>
        private double validSeriesPips = 70;
        private bool useColors = true;
        private DataSeries deltaTest;
        private double deltaVal;
        private double deltaTripPips;
        private double dotLocPips;
        private double MACDNoisePips;
        private double validWickCutoffPips;
        private double Tick;
        private bool alarmDotsTest;
        private double topTick;
        private bool alarmTime = true;
        /// <summary>
        /// Colour of the next no-trend dot. It is DarkGray by default and WhiteDotColor when the
        /// white conditions hold.
        /// </summary>
        private Color dotAlarmCondition = Color.Gray;
        /// <summary>
        /// DMI thresholds handed to MacdSignal. Only the buy set decides its result, because
        /// MacdSignal is built with isBuy true and isSell false.
        /// </summary>
        private double buyAdxLevel = 20;
        private double buyDiSpread = 15;
        private double buyDiLevel = 20;
        private double sellAdxLevel = 20;
        private double sellDiSpread = 15;
        private double sellDiLevel = 20;
        private string emailBody = "";
        private string emailAdress = "";
        private DataSeries useColorSeries;
        /// <summary>
        /// Set each bar to 0 when the DMI buy test passed and to 1 when it failed. DotCounter
        /// counts the nonzero entries over the last 5 bars.
        /// </summary>
        private DataSeries useColor;
        private DataSeries resetBackSeries;
        private MacdSignal Stats;
        private DemaOscillator derivativeEMA;
        private DotCounter colorDetectPeak;
        private int tempInt;
		private string soundAlertName = "Alert4.wav";
		private bool alarmWhiteDots = true;
		/// <summary>
		/// When true, alerts are registered on po and po.IsTracking is set at creation. When false,
		/// the platform Alert is used instead.
		/// </summary>
		internal bool isComHosted = true;
		#endregion

		#region Properties
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("1) MACD Noise")]
		[Description("MACDNoise")]
		public double MACDNoise
		{
			get { return macdNoise; }
			set { macdNoise = value; }
		}

		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("2) Delta Trip Val")]
		[Description("DeltaTripVal")]
		public double DeltaTripVal
		{
			get { return deltaTripVal; }
			set { deltaTripVal = value; }
		}

		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("3) Dot Location")]
		[Description("DotLoc")]
		public int DotLoc
		{
			get { return dotLoc;  }
			set { dotLoc = value;  }
		}

		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("1) Alarm Gray Dots")]
		[Description("AlarmGrayDots")]
		public bool AlarmGrayDots
		{
			get { return alarmGrayDots;  }
			set { alarmGrayDots = value;  }
		}

		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("2) Block Alarm Times")]
		[Description("BlockAlarmTimes")]
		public bool BlockAlarmTimes
		{
			get { return blockAlarmTimes;  }
			set { blockAlarmTimes = value;  }
		}

		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("3) No Alarms Start")]
		[Description("noAlarmsStart")]
		public string NoAlarmsStart
		{
			get { return noAlarmsStart.ToString(); }
			// TimeSpan.Parse throws a FormatException on unparsable text, so a bad entry fails
			// here in the setter. A value such as 06:00:00 parses to six hours.
			set { noAlarmsStart = TimeSpan.Parse(value); }
		}

		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("4) No Alarms End")]
		[Description("noAlarmsEnd")]
		public string NoAlarmsEnd
		{
			get {  
			return noAlarmsEnd.ToString();
			}
			set { noAlarmsEnd = TimeSpan.Parse(value); }
		}

		[GridCategory("Dot Removal")]
		[Gui.Design.DisplayName("1) ValidateBars")]
		[Description("ValidateBars")]
		public int ValidateBars
		{
			get { return validateBars;  }
			set { validateBars = value;  }
		}

		[GridCategory("Dot Removal")]
		[Gui.Design.DisplayName("2) Validate Pips")]
		[Description("ValidatePips")]
		public int ValidatePips
		{
			get { return validatePips;  }
			set { validatePips = value;  }
		}

		[GridCategory("Dot Removal")]
		[Gui.Design.DisplayName("3) Validation Dots")]
		[Description("ValidationDots")]
		public bool ValidationDots
		{
			get { return validationDots;  }
			set { validationDots = value;  }
		}

		[GridCategory("Dot Removal")]
		[Gui.Design.DisplayName("4) Backtest")]
		[Description("Backtest")]
		public bool Backtest
		{
			get { return backtest;  }
			set { backtest = value;  }
		}

		/// <summary>
		/// String form of WhiteDotColor used for saving settings, because the Color property itself
		/// is excluded from XML serialization.
		/// </summary>
		[Browsable(false)]
		public string WhiteDotColorSerialize
		{
			get { return Gui.Design.SerializableColor.ToString(WhiteDotColor);  }
			set { WhiteDotColor = Gui.Design.SerializableColor.FromString(value);  }
		}

		[GridCategory("Alarm")]
		[Gui.Design.VisualizationOnly]
		[XmlIgnore()]
		[Gui.Design.DisplayName("7) White Dot Color")]
		[Description("WhiteDotColor")]
		public System.Drawing.Color WhiteDotColor
		{
			get { return whiteDotColor; }
			set { whiteDotColor = value; }
		}
        /// <summary>
        /// Email is sent only when this is non-empty and the bar is a real-time bar.
        /// </summary>
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("8) Email Address")]
        [Description("Email Address")]
        public string EmailAdress
        {
            get { return emailAdress; }
            set { emailAdress = value; }
        }
        /// <summary>
        /// Plot 0 holds the dot prices, each being the bar high plus DotLoc ticks. Validation1 and
        /// Validation2 hold the levels of slots 0 and 1.
        /// </summary>
        [Browsable(false), XmlIgnore()]
		public DataSeries MACDDots { get { return Values[0]; }}

		[Browsable(false), XmlIgnore()]
		public DataSeries Validation1 { get { return Values[1]; }}

		[Browsable(false), XmlIgnore()]
		public DataSeries Validation2 { get { return Values[2]; }}

       /// <summary>
       /// Per-bar dot colour, stored as an ARGB integer inside a double. plot2colorDots converts it
       /// back with Color.FromArgb.
       /// </summary>
       [Browsable(false),XmlIgnore()]
        public DataSeries MACDColor
        {
            get { return useColorSeries;}
        }

       /// <summary>
       /// Largest bars-ago offset reset on the bar, or 0 when nothing was reset.
       /// </summary>
       [Browsable(false), XmlIgnore()]
        public DataSeries ResetBack
       {
           get { return resetBackSeries; }
       }
        #endregion


        #region Indicator Events
		/// <summary>
		/// Adds the three plots in the order that fixes their Values indices 0 to 2, and creates
		/// the two exposed extra series. CalculateOnBarClose makes OnBarUpdate run once per
		/// completed bar, and Overlay draws on the price panel.
		/// </summary>
		protected override void Initialize() 
		{
			Name				= " MACDPeak";
            useColorSeries = new DataSeries(this);
            resetBackSeries = new DataSeries(this);
			Add(new Plot(new Pen(Color.Red, 4), PlotStyle.Dot, "MACDPeak"));//0 
            Add(new Plot(new Pen(Color.Red, 1), PlotStyle.Dot, "Validation1"));//1
            Add(new Plot(new Pen(Color.Red, 1), PlotStyle.Dot, "Validation2"));//2
			CalculateOnBarClose = true;
			Overlay				= true;
            if ((NinjaTrader.Cbi.License.MachineId != _devMachineId))
            {
                VendorLicense("Telnenix", "", "www.telnenix.example", "support@telnenix.example");
            }
		} 

		protected override void OnBarUpdate() 
		{
            int debugVal = 0;
            // Helper series and calculators are created on the first update, using a null po as
            // the signal, and PlotObjects is given ChartControl. rsiMidPrice is created before
            // derivativeEMA and useColor before colorDetectPeak, because each calculator is built
            // on that series.
            if (po == null)
            {
                Stats = new MacdSignal(this, true, false, 1, buyAdxLevel, buyDiSpread, buyDiLevel, sellAdxLevel, sellDiSpread, sellDiLevel);
                MidPrice = new DataSeries(this);
                rsiMidPrice = new DataSeries(this);
                derivativeEMA = new DemaOscillator(this, rsiMidPrice, 5, 0.8);
                deltaTest = new DataSeries(this);
                useColor = new DataSeries(this);
                colorDetectPeak = new DotCounter(this, useColor, 5);
                macdHistogram = new DataSeries(this);
                po = new PlotObjects(this, ChartControl);
                po.IsTracking = isComHosted;
                po.ClearObjects();
            }
            // Runs before the warm-up return, so po.SetBar is called on every bar, including the
            // first 21.
            po.SetBar(CurrentBar);
            Tick = TickSize;
            // Nothing is computed for bars 0 to 20. MacdSignal, the validation slots and the
            // histogram state therefore start at bar 21.
            if (CurrentBar <= 20) //Wait until sufficient data to avoid crash
            {
                return;
            }
            bool condition1 = this.condition1;
            // Called once per bar so the DMI state inside Stats advances. A true result, meaning
            // the buy test passed, is stored as 0 in useColor.
            alarmDotsTest = Stats.EvaluateSignal();
            useColor.Set((alarmDotsTest) ? 0 : 1);
            // Both validation slots are aged before any new dot is placed on this bar. A dot
            // placed now is first checked on the next bar.
            for (int k = 0; k <= 1; k++)
            {
                if (ValidationDots && !Backtest)
                {
                    // A barOut set on an earlier bar means the slot has finished, so its drawn
                    // level is erased from barOut bars back to 1 bar back. For example, a slot
                    // that expired with barOut 6 erases the level on the six bars before this one.
                    // Backtest mode skips the erase and keeps the levels on the chart.
                    if ((validationDotsBarOut[k] > 0))
                    {
                        for (int i = validationDotsBarOut[k]; i >= 1; i--)
                        {
                            if (k == 0)
                            {
                                Values[1].Reset(i);
                                STReset(1, i);
                                // debugVal keeps the largest offset reset on this bar, and ends up
                                // in ResetBack.
                                debugVal = Math.Max(debugVal, i);
                            }
                            else
                            {
                                Values[2].Reset(i);
                                STReset(2, i);
                                debugVal = Math.Max(debugVal, i);
                            }
                        }
                        validationDotsBarOut[k] = 0;
                    }
                }
                // While the slot is active, the level line is extended to this bar. The slot then
                // either counts another bar, when the low stays above the level, or is marked as
                // reached.
                if (validationDotsBarIn[k] > 0)
                {
                    if (ValidationDots)
                        if (k == 0)
                        {
                            Values[1].Set(validationDotVal[k]);
                        }
                        else
                        {
                            Values[2].Set(validationDotVal[k]);
                        }
                    if ((Low[0] > validationDotVal[k]))
                    {
                        validationDotsBarIn[k] = validationDotsBarIn[k] + 1;
                    }
                    else
                    {
                        // Level reached. barOut is set one past barIn so that the next bar's erase
                        // loop covers every bar of the line, including this one. Example: a dot on
                        // bar N reached on bar N+2 gives barOut 3, and bar N+3 erases bars N to
                        // N+2. The dot itself is kept.
                        validationDotEntry[k] = validationDotVal[k];
                        validationDotsBarOut[k] = validationDotsBarIn[k] + 1;
                        validationDotsBarIn[k] = 0;
                        validationDotVal[k] = 0;
                    }
                    // Expiry check after this bar's increment: if barIn exceeds ValidateBars and
                    // the low is still above the level, the dot is removed. Example with
                    // ValidateBars 5: a dot placed on bar N has barIn 6 on bar N+5, so the reset
                    // at offset 5 hits bar N itself. The touch branch sets barIn to 0, so a touch
                    // cannot also trigger this.
                    if ((validationDotsBarIn[k] > ValidateBars))
                        if (Low[0] > validationDotVal[k])
                        {
                            Values[0].Reset(validationDotsBarIn[k] - 1); //cancels original dot
                            STReset(0, validationDotsBarIn[k] - 1);
                            debugVal = Math.Max(debugVal, validationDotsBarIn[k] - 1);
                            validationDotEntry[k] = validationDotVal[k];
                            validationDotsBarOut[k] = validationDotsBarIn[k];
                            validationDotsBarIn[k] = 0;
                        }
                }
            }//for k
            // The histogram is the MACD minus an EMA of the MACD with period macdSmooth, built
            // here instead of using the MACD's own signal line.
            macd = MACD(Close, macdFast, macdSlow, 9); //MACD(12,26,9)
            macdSignal = EMA(macd, macdSmooth);
            macdHistogram.Set(macd[0] - macdSignal[0]);
            // The bar's mid price feeds RSI(7,3), and the RSI series is smoothed by the
            // DemaOscillator chain into deltaTest.
            MidPrice.Set((double)(High[0] + Low[0]) / 2);
            rsiMidPrice.Set(RSI(MidPrice, 7, 3)[0]);
            deltaVal = derivativeEMA.ComputeOscillator();
            deltaTest.Set(deltaVal);
            // Worked example with TickSize 0.25: DotLoc 15 puts dots 3.75 above the high, and
            // DeltaTripVal 0.5 requires a 0.125 drop from the peak.
            deltaTripPips = DeltaTripVal * Tick; //enter value in pips - this function returns 1 pip values
            dotLocPips = DotLoc * Tick; //enter value in pips - this function returns 1 pip values
            MACDNoisePips = MACDNoise * Tick; //convert MACD Noise to pips
            validWickCutoffPips = ValidatePips * Tick; //convert wick pips to 1 pip values

            //*****Alarm times*************
            alarmTime = true;
            // When start equals end, nothing is blocked. If start is after end, alarms stay on
            // only when TimeGT(end) and TimeLE(start) both hold. If start is before end, they stay
            // on when either holds. The defaults of 00:00 and 06:00 use the second form.
            if (BlockAlarmTimes)//block alarms if between start and end times
            {
                if (!((noAlarmsEnd == noAlarmsStart) || ((noAlarmsStart > noAlarmsEnd) && TimeGT(noAlarmsEnd) && TimeLE(noAlarmsStart)) || ((noAlarmsStart < noAlarmsEnd) && ((TimeGT(noAlarmsEnd) || TimeLE(noAlarmsStart))))))
                {
                    alarmTime = false;
                }
            }
            //**** Gray Color for White Dot
            dotAlarmCondition = System.Drawing.Color.DarkGray;
            // Number of the last 5 bars (fewer early on) on which the DMI buy test failed. Any
            // such bar allows a white dot.
            int condition4 = colorDetectPeak.CountActiveDots();
            // With useColors, a white dot also needs the smoothed RSI above validSeriesPips on
            // this bar or the previous one. Without useColors, condition4 alone decides.
            if (useColors)
                if ((((deltaTest[0] > validSeriesPips) || (deltaTest[1] > validSeriesPips))))
                {
                    if ((condition4 > 0))
                    {
                        dotAlarmCondition = WhiteDotColor;
                    }
                }
            if (!useColors)
                if ((condition4 > 0))
                {
                    dotAlarmCondition = WhiteDotColor;
                }


            //******************Dot and Alarm conditions ***************************
            if ((macdHistogram[0] > 0))
            {
                histogramCount = histogramCount + 1;
            }
            if ((macdHistogram[0] < MACDNoisePips))
            {
                histogramCount = 0;
            }
            // The trip fires once the histogram has dropped at least deltaTripPips from the run's
            // peak and the peak itself clears the noise. Example with TickSize 0.0001: a peak of
            // 0.0008 and a current value of 0.00074 give a 0.00006 drop, which beats the 0.00005
            // trip.
            histogramPeak = MAX(macdHistogram, histogramCount)[0];
            if ((CurrentBar > 2) && histogramPeak - macdHistogram[0] >= deltaTripPips && histogramPeak > MACDNoisePips)
            {
                condition1 = true;
            }

            //**** Sell WITH trend condition
            if ((condition1 && histCount < 1 && EMA(Close, 248)[0] <= EMA(Close, 248)[16] && EMA(Close, 62)[0] <= EMA(Close, 62)[1]))
            {
                useColorSeries.Set(Color.Red.ToArgb());
                // Validation needs both ValidateBars and ValidatePips above zero. Slots alternate
                // through tempInt, so a third dot reuses the first slot even if that slot is still
                // pending.
                if ((ValidateBars > 0) && ValidatePips > 0)
                {
                    tempInt = (tempInt + 1) % 2;
                    validationDotsBarIn[tempInt] = 1;
                    // topTick is the lower wick in ticks, measured from the lower of open and
                    // close down to the low. Example with TickSize 0.0001 and ValidatePips 1: a
                    // 2-tick wick sets the level at Low minus 0.0003, and a 5-tick wick at Low
                    // minus 0.0001.
                    topTick = (Math.Min(Open[0], Close[0]) - Low[0]) / Tick;
                    if (topTick <= validWickTopPips)
                    {
                        validationDotVal[tempInt] = Math.Min(Low[0] - validWickCutoffPips, Low[0] - 3 * Tick);
                    }
                    else
                    {
                        validationDotVal[tempInt] = Low[0] - validWickCutoffPips; //sets dot & intial level for cancellation
                    }
                    validationDotStopLoss[tempInt] = High[0] + dotLocPips;
                    if (ValidationDots)
                        if (tempInt == 0)
                        {
                            Values[1].Set(validationDotVal[tempInt]);
                        }
                        else
                        {
                            Values[2].Set(validationDotVal[tempInt]);
                        }
                }
                // The dot price is the high plus DotLoc ticks, and STSet receives the same price
                // for plot 0.
                Values[0].Set(High[0] + dotLocPips);
                STSet(0, 0, High[0] + dotLocPips);
                histCount = histCount + 1;

                // The trend alert depends only on the time window, not on AlarmWhiteDots.
                if ((alarmTime))
                {
                    emailBody = "";
                    emailBody = Bars.Period.ToString() + " - Sell WITH Trend. Low: " + FormatPrice(Low[0]) + string.Format(" Wick: {0:F0}", topTick);
                    SendAlert(emailBody);
                }

            }


            //**** Sell trade condition
            if ((condition1 && histCount < 1))
            {
                // No-trend dot with the same placement as above, coloured DarkGray or
                // WhiteDotColor by the colour logic.
                useColorSeries.Set(dotAlarmCondition.ToArgb());
                if ((ValidateBars > 0) && ValidatePips > 0)
                {
                    tempInt = (tempInt + 1) % 2;
                    validationDotsBarIn[tempInt] = 1;
                    topTick = (Math.Min(Open[0], Close[0]) - Low[0]) / Tick;
                    if (topTick <= validWickTopPips)
                    {
                        validationDotVal[tempInt] = Math.Min(Low[0] - validWickCutoffPips, Low[0] - 3 * Tick);
                    }
                    else
                    {
                        validationDotVal[tempInt] = Low[0] - validWickCutoffPips; //sets dot & intial level for cancellation
                    }
                    validationDotStopLoss[tempInt] = High[0] + dotLocPips;
                    if (ValidationDots)
                        if (tempInt == 0)
                        {
                            Values[1].Set(validationDotVal[tempInt]);
                        }
                        else
                        {
                            Values[2].Set(validationDotVal[tempInt]);
                        }
                }
                Values[0].Set(High[0] + dotLocPips);
                STSet(0, 0, High[0] + dotLocPips);
                histCount = histCount + 1;
                // White alarms need AlarmWhiteDots, while gray alarms need both AlarmWhiteDots and
                // AlarmGrayDots.
                if (AlarmWhiteDots && alarmTime && dotAlarmCondition == WhiteDotColor)
                {
                    emailBody = "";
                    emailBody = Bars.Period.ToString() + string.Format(" WHITE - Sell NO Trend. Low: {0} Wick: {1:F0}", FormatPrice(Low[0]), topTick);
                    SendAlert(emailBody);
                }
                if (AlarmWhiteDots && AlarmGrayDots && alarmTime && dotAlarmCondition == System.Drawing.Color.DarkGray)
                {
                    emailBody = "";
                    emailBody = Bars.Period.ToString() + string.Format(" - GRAY Sell NO Trend. Low: {0} Wick: {1:F0}", FormatPrice(Low[0]), topTick);
                    SendAlert(emailBody);
                }

            }//if condition met


            //***** Validation failure and Histogram reset point 
            if ((macdHistogram[0] > macdHistogram[2]))
            {
                histogramCount = 0;
                histCount = 0;
                condition1 = false;
            }

            // Writes the local flag back so the trip state carries over to the next bar.
            this.condition1 = condition1;
            resetBackSeries.Set(debugVal);
        }//onbarupdate

        /// <summary>
        /// Draws the platform plots while plot 0's pen is emptied, so only the validation levels of
        /// plots 1 and 2 come from base.Plot. It then restores the pen, paints plot 0 in per-bar
        /// colours and calls po.Plot. Any exception is logged instead of escaping the chart paint.
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
 
            try
            {
                SmoothingMode origSmoothingMode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.SmoothingMode = origSmoothingMode;

                // Hide plot line but keep plot default color
                Pen origPen = Plots[0].Pen;
                Plots[0].Pen = new Pen(Color.Empty);
                base.Plot(graphics, bounds, min, max);
                Plots[0].Pen = origPen;

                // Paint 2 color plot
                plot2colorDots(graphics,bounds,min,max, Values[0],useColorSeries);
                po.Plot(graphics, bounds, min, max);
              
             }
             catch (Exception e)
             {
                 LogException(string.Format("Plot:"), e);
             }

        }

        /// <summary>
        /// Walks the painted bars from right to left and maps each one to a bar index, skipping
        /// bars with no valid value. For each remaining bar it converts position and price to
        /// pixels and fills a circle in the colour stored for that bar.
        /// </summary>
        public void plot2colorDots(Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries)
        {
            int debugVal = 0;
            if (Bars == null)
                return;
            int barPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);
            // With CalculateOnBarClose, the rightmost painted bar is still forming and has no
            // value yet, so drawing starts one slot to its left.
            int lastIndex = CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1;
            Pen pen1 = new Pen(Color.Empty);
            Brush brush = null;
            Pen tempPen = (Pen)Plots[0].Pen.Clone();
            for (int idx = lastIndex; idx >= 0; idx--)
            {
                try
                {
                    debugVal = 1;
                    // Converts a painted slot into an absolute bar index. idx 0 is the leftmost
                    // painted bar, at LastBarPainted minus BarsPainted plus 1.
                    int displacementIndex = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + idx;
                    if (!ChartControl.ShowBarsRequired && displacementIndex - Displacement < BarsRequired)
                        continue;

                    debugVal = 2;
                    double v = series.Get(displacementIndex);
                    debugVal = 3;
                    if (double.IsNaN(v) || !series.IsValidPlot(displacementIndex))
                        continue;
                    debugVal = 4;
                    // x moves BarSpace pixels per slot to the right of the leftmost bar's centre.
                    // y scales the price linearly, with min at the bottom of bounds and max at the
                    // top.
                    int x = ChartControl.CanvasRight - ChartControl.BarMarginRight - barPaintWidth / 2 - (ChartControl.BarsPainted - 1) * ChartControl.BarSpace + idx * ChartControl.BarSpace;
                    int y = (int)(bounds.Y + bounds.Height - (v - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);

                    Color color1 = Color.Empty;
                    debugVal = 5;
                    // The colour is rebuilt from the stored ARGB integer. A new brush and pen are
                    // made only when it differs from the previous dot's colour.
                    color1 = Color.FromArgb((int)colorSeries.Get(displacementIndex));
                    debugVal = 6;
                    if (color1 != pen1.Color)
                    {
                        brush = new SolidBrush(color1);
                        pen1 = new Pen(brush,tempPen.Width);
                    }
                 
                    // The circle's radius is the pen width plus 2, so with the plot's width of 4
                    // it fills an 11-pixel box centred on the bar.
                    graphics.FillEllipse(brush , x-(pen1.Width+2), y-(pen1.Width+2), 2*(pen1.Width+2)-1,2*(pen1.Width+2)-1);

                    debugVal = 7;
                }
                catch (Exception e)
                {
                    // debugVal records the last step reached, so the logged message shows where
                    // drawing of that dot stopped. The loop then goes on with the next bar.
                    LogException(string.Format("Plot Dot idx:{0} debugVal {1} count:{2} last{3}", idx, debugVal, series.Count, 0), e);
                }
            }
        }
        #endregion


        #region Alert and email functions


        /// <summary>
        /// The subject holds the bar time, instrument and period. In hosted mode an alert object
        /// and a sound object are registered on po. Otherwise the platform Alert fires with a
        /// 10-second rearm. Email is sent as well, when an address is set.
        /// </summary>
        private void SendAlert(string msg)
        {
            string subject = string.Format("Alert {0} {1} {2}", Time[0], Bars.Instrument.FullName, Bars.Period.ToString());
            if (isComHosted)
            {
                po.RegisterObject(new PlotObjects.AlertObject(msg, Color.White, Color.Red, subject));
                po.RegisterObject(new PlotObjects.PlayObject(soundAlertName));
            }
            else
            {
            Alert("MACDPeak", Cbi.Priority.Medium, msg, soundAlertName, 10, Color.White, Color.Red);
            }
            if (EmailAdress.Length > 0)//SendMail function is crashing on historical data.
            {
                if (!Historical)
                {
                    SendMail(EmailAdress, EmailAdress, subject, msg);
                }
            }//with EmailAdress.length>0
        }
		/// <summary>
		/// Sound file name used by both alert routes.
		/// </summary>
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("6) Sound Alert File Name")]
		[Description("Sound Alert File Name")]
		public string SoundAlertName
		{
			get { return soundAlertName; }
			set { soundAlertName = value; }
		}

		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("5) Alarm Dots")]
		[Description("AlarmWhiteDots")]
		public bool AlarmWhiteDots
		{
			get { return alarmWhiteDots; }
			set { alarmWhiteDots = value; }
		}

        /// <summary>
        /// Sets alert routing to go through po. The flag already starts true.
        /// </summary>
        public void SetSolraRia()
        {
            isComHosted = true;
        }

        /// <summary>
        /// Exposes po to the host.
        /// </summary>
        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return po; }
        }

        /// <summary>
        /// Host interface members with no effect for this indicator. GetPaintBarColor always
        /// returns blue.
        /// </summary>
        public void ClearMouseClicks()
        {
            //No action
        }

        public void SetMouseClick(int barNo, double price)
        {
            // No action          
        }
        public void ButtonOp(string op)
        {
            // No action          
        }

        public Color GetPaintBarColor()
        {
            return Color.Blue;
        }

        #endregion


        #region Dot counter


        /// <summary>
        /// Counts the nonzero values among the latest period bars of a series. The i &lt; BarIndex
        /// test keeps it from reading before the first bar: with period 5 and BarIndex 3, only
        /// offsets 0 to 2 are checked.
        /// </summary>
        internal class DotCounter : IndicatorSupport.IndicatorAccessor
        {
            private DataSeries series;
            private int period;
            private int count;
            internal DotCounter(Indicator indicator, DataSeries series, int period)
                : base(indicator)
            {
                this.series = series;
                this.period = period;
            }

            internal int CountActiveDots()
            {
                count = 0;
                for (int i = 0; i <= period - 1; i++)
                {
                    if ((i < BarIndex && series[i] != 0))
                    {
                        count++;
                    }

                }
                return count;
            }
        }

        #endregion


        /// <summary>
        /// Evaluates a DMI-based condition on each bar. It updates DirectionalMovement, stores the
        /// outputs in series and takes the 2-bar percent change of ADX. It then tests cond0, where
        /// +DI leads, and cond1, where -DI leads, each requiring ADX to be rising and above its
        /// level. It must be called once per bar, because the series and the smoothing advance with
        /// each call.
        /// </summary>
        internal class MacdSignal : IndicatorSupport.IndicatorAccessor
        {
            private DirectionalMovement directionalMovement;
            private bool isBuy;
            private bool isSell;
            private double signalFactor;
            private double buyAdxLevel;
            private double buyDiSpread;
            private double buyDiLevel;
            private double sellAdxLevel;
            private double sellDiSpread;
            private double sellDiLevel;
            private double emaDelta;
            private double plusDi;
            private double minusDi;
            private double dxValue;
            private double adxValue;
            private double adxrValue;
            private double averageRange;
            private DataSeries rsiMask1;
            private DataSeries rsiMask2;
            private DataSeries rsiMask3;
            private DataSeries rsiMask4;
            private RateOfChange adxChange;
            internal MacdSignal(Indicator indicator, bool isBuy, bool isSell, double signalFactor, double buyAdxLevel, double buyDiSpread, double buyDiLevel, double sellAdxLevel, double sellDiSpread, double sellDiLevel)
                : base(indicator)
            {
                this.isBuy = isBuy;
                this.isSell = isSell;
                this.signalFactor = signalFactor;
                this.buyAdxLevel = buyAdxLevel;
                this.buyDiSpread = buyDiSpread;
                this.buyDiLevel = buyDiLevel;
                this.sellAdxLevel = sellAdxLevel;
                this.sellDiSpread = sellDiSpread;
                this.sellDiLevel = sellDiLevel;
                directionalMovement = new DirectionalMovement(indicator, HighSeries, LowSeries, CloseSeries, 14);
                rsiMask1 = new DataSeries(indicator);
                rsiMask2 = new DataSeries(indicator);
                rsiMask3 = new DataSeries(indicator);
                rsiMask4 = new DataSeries(indicator);
                adxChange = new RateOfChange(indicator, rsiMask3, 2);
            }

            internal bool EvaluateSignal()
            {
                directionalMovement.UpdateDirectionalMovement();
                plusDi = directionalMovement.plusDi;
                minusDi = directionalMovement.minusDi;
                dxValue = directionalMovement.dx;
                adxValue = directionalMovement.adx;
                adxrValue = directionalMovement.adxr;
                averageRange = directionalMovement.averageRange;
                rsiMask1.Set(plusDi);
                rsiMask2.Set(minusDi);
                rsiMask3.Set(adxValue);
                rsiMask4.Set(averageRange);
                bool signal = false;
                emaDelta = adxChange.ComputeRateOfChange();
                // Example with the default levels: ADX at 25, up from 23 two bars back, with +DI
                // 32 and -DI 14, gives a spread of 18 over 15 and passes cond0.
                bool cond0 = emaDelta > 0 && adxValue > buyAdxLevel && (plusDi - minusDi) > buyDiSpread && plusDi > buyDiLevel;
                bool cond1 = emaDelta > 0 && adxValue > sellAdxLevel && (minusDi - plusDi) > sellDiSpread && minusDi > sellDiLevel;
                // If both flags are set, the sell test runs last and decides. If neither is set,
                // the result stays false.
                if (isBuy)
                {
                    if (cond0)
                    {
                        signal = true;
                    }
                    else
                    {
                        signal = false;
                    }
                }
                if (isSell)
                {
                    if (cond1)
                    {
                        signal = true;
                    }
                    else
                    {
                        signal = false;
                    }
                }
                if (!cond0 && !cond1)
                {
                    signal = false;
                }
                return signal;
            }
        }//class


        /// <summary>
        /// Computes directional movement over period bars with smoothing factor 1/period. True
        /// range includes the previous close, and +DM and -DM come from high and low changes. DI is
        /// smoothed DM over the average range, DX comes from the DI spread, and ADX comes from DX.
        /// Results are left in the internal fields, with history kept in series for the next bar.
        /// </summary>
        internal class DirectionalMovement : IndicatorSupport.IndicatorAccessor
        {
            private IDataSeries rsiHigh;
            private IDataSeries rsiLow;
            private IDataSeries rsiClose;
            private int period;
            private double dirMovPosVar;
            private double dirMovNegVar;
            private double highDelta;
            private double lowDelta;
            private double sumPlus;
            private double sumMinus;
            private double sumRange;
            private double smoothedPlus;
            private double smoothedMinus;
            private double smoothing;
            private double diSum;
            internal double plusDi;
            internal double minusDi;
            internal double dx;
            internal double adx;
            internal double adxr;
            internal double averageRange;
            private DataSeries smoothedPlusSeries;
            private DataSeries smoothedMinusSeries;
            private DataSeries adxSeries;
            private DataSeries averageRangeSeries;
            private DataSeries trueRangeSeries;
            private DataSeries dxSumSeries;
            internal DirectionalMovement(Indicator indicator, IDataSeries high, IDataSeries low, IDataSeries close, int period)
                : base(indicator)
            {
                rsiHigh = high;
                rsiLow = low;
                rsiClose = close;
                this.period = period;
                smoothing = 1d / (double)period;
                smoothedPlusSeries = new DataSeries(indicator);
                smoothedMinusSeries = new DataSeries(indicator);
                adxSeries = new DataSeries(indicator);
                averageRangeSeries = new DataSeries(indicator);
                trueRangeSeries = new DataSeries(indicator);
                dxSumSeries = new DataSeries(indicator);
            }

            internal int UpdateDirectionalMovement()
            {
                if (BarIndex == 0)
                {
                    return 0;
                }
                double lowValue;
                // True range takes the previous close when it lies outside this bar's range.
                // Example: a previous close of 10, high of 12 and low of 11 give 12 minus 10 = 2.
                if (rsiClose[1] < rsiLow[0])
                    lowValue = rsiClose[1];
                else
                    lowValue = rsiLow[0];
                double highValue;
                if (rsiClose[1] > rsiHigh[0])
                    highValue = rsiClose[1];
                else
                    highValue = rsiHigh[0];
                trueRangeSeries.Set(highValue - lowValue);
                if (BarIndex == 0)
                {
                    for (int i = 0; i <= period - 1; i++)
                    {
                        dirMovPosVar = 0;
                        dirMovNegVar = 0;
                        highDelta = rsiHigh[i] - rsiHigh[i + 1];
                        lowDelta = rsiLow[i + 1] - rsiLow[i];
                        if ((highDelta > lowDelta && highDelta > 0))
                        {
                            dirMovPosVar = highDelta;
                        }
                        else if ((lowDelta > highDelta && lowDelta > 0))
                        {
                            dirMovNegVar = lowDelta;
                        }
                        sumPlus = sumPlus + dirMovPosVar;
                        sumMinus = sumMinus + dirMovNegVar;
                        sumRange = sumRange + trueRangeSeries[i];
                    }
                    smoothedPlus = (double)sumPlus / period;
                    smoothedMinus = (double)sumMinus / period;
                    averageRange = (double)sumRange / period;
                }
                else
                {
                    // Only the larger of the up-move and down-move counts, and only when it is
                    // positive. Equal moves count as neither.
                    dirMovPosVar = 0;
                    dirMovNegVar = 0;
                    highDelta = rsiHigh[0] - rsiHigh[1];
                    lowDelta = rsiLow[1] - rsiLow[0];
                    if ((highDelta > lowDelta && highDelta > 0))
                    {
                        dirMovPosVar = highDelta;
                    }
                    else if ((lowDelta > highDelta && lowDelta > 0))
                    {
                        dirMovNegVar = lowDelta;
                    }
                    //Smoothing Directional Movement
                    smoothedPlus = smoothedPlusSeries[1] + smoothing * (dirMovPosVar - smoothedPlusSeries[1]);
                    smoothedMinus = smoothedMinusSeries[1] + smoothing * (dirMovNegVar - smoothedMinusSeries[1]);
                    averageRange = averageRangeSeries[1] + smoothing * (trueRangeSeries[0] - averageRangeSeries[1]);
                }
                // A zero average range gives DI values of 0 instead of dividing by zero. DX is
                // handled the same way below.
                if (averageRange > 0)
                {
                    plusDi = 100d * smoothedPlus / averageRange;
                    minusDi = 100d * smoothedMinus / averageRange;
                }
                else
                {
                    plusDi = 0d;
                    minusDi = 0d;
                }
                diSum = plusDi + minusDi;
                if (diSum > 0)
                {
                    // Example: +DI 30 and -DI 10 give 100 × 20 / 40 = 50.
                    dx = 100d * System.Math.Abs(plusDi - minusDi) / diSum;
                }
                else
                {
                    dx = 0d;
                }
                // For the first period bars, ADX is the running mean of DX, a sum divided by
                // BarIndex. After that it is smoothed like the DM values. ADXR averages the
                // current ADX with the ADX from bar 1 during that phase, and with the ADX from
                // period-1 bars back afterwards.
                if (BarIndex <= period)
                {
                    dxSumSeries.Set(dxSumSeries[1] + dx);
                    adx = (double)dxSumSeries[0] / (BarIndex);
                    adxr = ((double)(adx + adxSeries[BarIndex - 1]) / 2);
                }
                else
                {
                    adx = adxSeries[1] + smoothing * (dx - adxSeries[1]);
                    adxr = (double)(adx + adxSeries[period - 1]) / 2;
                }
                // Stored after use, so that index 1 on the next bar reads this bar's values.
                smoothedPlusSeries.Set(smoothedPlus);
                smoothedMinusSeries.Set(smoothedMinus);
                adxSeries.Set(adx);
                averageRangeSeries.Set(averageRange);
                return 1;
            }
        }//ADX CLASS

        /// <summary>
        /// Percent change of a series over period bars. Returns 0 until more than period bars
        /// exist, or when the older value is zero. Example: 25 against 23 gives (25/23 − 1) × 100 ≈
        /// 8.70.
        /// </summary>
        internal class RateOfChange : IndicatorSupport.IndicatorAccessor
        {
            private IDataSeries series;
            private int period;
            internal RateOfChange(Indicator indicator, IDataSeries series, int period)
                : base(indicator)
            {
                this.series = series;
                this.period = period;
            }
            internal double ComputeRateOfChange()
            {
                if (period < BarIndex)
                {
                    if (series[period] != 0)
                    {
                        double slice = (((double)series[0] / (series[period])) - 1) * 100;
                        return slice;
                    }
                }
                return 0;
            }

        }

        #region Derivative


        /// <summary>
        /// Chains three DoubleEma stages. The first smooths the input, its output series feeds the
        /// second, and that feeds the third, whose value is returned. The Set calls must run in
        /// this order every bar, because each stage reads the previous stage's series at the
        /// current bar.
        /// </summary>
        internal class DemaOscillator : IndicatorSupport.IndicatorAccessor
        {
            private DataSeries input;
            private int period;
            private double factor;
            private DoubleEma firstEma;
            private DoubleEma secondEma;
            private DoubleEma thirdEma;
            private DataSeries firstSeries;
            private DataSeries secondSeries;
            internal DemaOscillator(Indicator indicator, DataSeries input, int period, double factor)
                : base(indicator)
            {
                this.input = input;
                this.period = period;
                this.factor = factor;
                firstSeries = new DataSeries(indicator);
                secondSeries = new DataSeries(indicator);
                firstEma = new DoubleEma(indicator, input, period, factor);
                secondEma = new DoubleEma(indicator, firstSeries, period, factor);
                thirdEma = new DoubleEma(indicator, secondSeries, period, factor);
            }

            internal double ComputeOscillator()
            {
                firstSeries.Set(firstEma.ComputeDoubleEma());
                secondSeries.Set(secondEma.ComputeDoubleEma());
                return thirdEma.ComputeDoubleEma();

            }
        }

        #endregion


        #region Derivative Value


        /// <summary>
        /// Generalized double EMA: (1 + factor) times the EMA, minus factor times the EMA of the
        /// EMA. Example with factor 0.8: an EMA of 50 and an EMA of EMA of 48 give 90 − 38.4 =
        /// 51.6.
        /// </summary>
        internal class DoubleEma : IndicatorSupport.IndicatorAccessor
        {
            private DataSeries input;
            private int period;
            private double factor;
            private double emaPart;
            private double emaOfEmaPart;
            internal DoubleEma(Indicator indicator, DataSeries input, int period, double factor)
                : base(indicator)
            {
                this.input = input;
                this.period = period;
                this.factor = factor;
            }
            internal double ComputeDoubleEma()
            {
                emaPart = host.EMA(input, period)[0] * (1 + factor);
                emaOfEmaPart = host.EMA(host.EMA(input, period), period)[0] * factor;
                return emaPart - emaOfEmaPart;
            }
        }

        #endregion
    }
}


namespace NinjaTrader.Cbi
{
    // Miscellaneous global settings
    public class Globals
    {
        /// <summary>
        /// Returns DateTime.MinValue as a shared earliest date.
        /// </summary>
        public static DateTime MinDate
        {
            get { return DateTime.MinValue; }
        }
		/// <summary>
		/// Static and writable, so any code in the process can replace the path.
		/// </summary>
		public static string InstallDir = @"G:\Program Files\NinjaTrader 6";
	}
}
