/*
 * Marks Bollinger Band reversal bars on the price panel. A bar lying wholly outside the band, with
 * a long wick pointing away from it, gets a dot beyond its extreme and may raise an alarm and an
 * email. When ValidateBars and ValidatePips are both positive, each signal also opens a validation
 * level a few ticks past the bar's opposite end. That level is tracked in one of two alternating
 * slots per side. Each bar, OnBarUpdate first advances those slots, erasing a signal dot after the
 * fact if price never reached its level in time, and only then tests the current bar for new
 * signals. Every plot write is mirrored through STSet or STReset, and the deepest bars-ago erase
 * is kept in ResetBack.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{

    [Description("BB Reversal")]
    public class BBReversal : TelnenixStopTargetLines, IndicatorHosting.IIndicatorHost
    {
        #region Variables
        // Wizard generated variables
        private int minWidth = 30; // Default setting for MinWidth
        /// <summary>
        /// Ticks added beyond the signal bar's extreme for the dot. With a 0.25 tick, the default
        /// of 15 puts a sell dot 3.75 above the high.
        /// </summary>
        private int dotLoc = 15; // Default setting for DotLoc

        /// <summary>
        /// Number of bars a signal may wait for price to reach its validation level before its
        /// signal dot is erased.
        /// </summary>
        private int validateBars = 5; // Default setting for ValidateBars
        /// <summary>
        /// Ticks past the bar's opposite end where the validation level sits. A value of zero turns
        /// off validation tracking, as does a ValidateBars of zero.
        /// </summary>
        private int validatePips = 1; // Default setting for ValidatePips
        /// <summary>
        /// When false, validation levels are still tracked and timed-out signal dots are still
        /// erased, but validation dots are never drawn or erased.
        /// </summary>
        private bool validationDots = true; // Default setting for ValidationDots
        /// <summary>
        /// When true, validation dots stay on the chart after a signal resolves instead of being
        /// erased on the next bar.
        /// </summary>
        private bool backtest = false; // Default setting for Backtest
        /// <summary>
        /// Two slots per side, indexed by buyIndex and sellIndex. buyLowFlag and sellRange count
        /// bars since a live signal, with 0 meaning the slot is idle. buyHiSig and sellLowSig hold
        /// the validation levels. buyFlag and sellFlag hold how many past bars of that slot's
        /// validation dots to erase on the next bar.
        /// </summary>
        private int[] buyFlag = new int[2];
        private double[] buyHi = new double[2];
        private double[] buyHiSig = new double[2];
        private double[] buyLow = new double[2];
        private int[] buyLowFlag = new int[2];
        private int[] sellFlag = new int[2];
        private double[] sellLow = new double[2];
        private double[] sellLowSig = new double[2];
        private double[] sellHigh = new double[2];
        private int[] sellRange = new int[2];

        // User defined variables (add any user defined variables below)
        private bool zeroTime = true;
        private TimeSpan noAlarmsStart = new TimeSpan(0, 0, 0);
        private TimeSpan noAlarmsEnd = new TimeSpan(6, 0, 0);
        /// <summary>
        /// Used as the Bollinger period in bars, while multStdDev is the band width in standard
        /// deviations.
        /// </summary>
        private int numStdDev = 20;
        private double multStdDev = 2.0;	// multiplier for std dev of Bollinger Bands
        /// <summary>
        /// A signal bar's outer wick must be at least this many times barSize.
        /// </summary>
        private int minWickRatio = 2;
        /// <summary>
        /// An inner wick of this many ticks or fewer pushes the validation level at least 3 ticks
        /// away from the bar.
        /// </summary>
        private int smallWickRatio = 3;
        private double minTick;
        /// <summary>
        /// Compared with the band width (upper minus lower), not with a wick. It equals MinWidth
        /// ticks, for example 30 × 0.25 = 7.5 points.
        /// </summary>
        private double minWickSize;
        private double extendSLBBReversal;
        private double validSLBBReversal;
        /// <summary>
        /// Inner wick of the latest signal bar in ticks; it is also shown in the alarm text.
        /// </summary>
        private double wickSize;
        private string alarmMessage = "";
        private int n1;
        /// <summary>
        /// Last slot used per side. Starting at -1 sends the first signal to slot 0, after which
        /// the slots alternate 1, 0, 1.
        /// </summary>
        int buyIndex = -1;
        int sellIndex = -1;
        string soundAlertName = "Alert4.wav";
        string emailAddress = "";
        /// <summary>
        /// Chooses between alerts through the PlotObjects overlay (true) and the platform Alert
        /// call (false). The value is also copied into po.IsTracking when po is created.
        /// </summary>
        internal bool usePlotObjects = true;

        #endregion



        [Description("MinWidth")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("1) Min Width")]
        public int MinWidth
        {
            get { return minWidth; }
            set { minWidth = value; }
        }

        [Description("DotLoc")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("2) Dot Location")]
        public int DotLoc
        {
            get { return dotLoc; }
            set { dotLoc = value; }
        }

        [Description("ValidateBars")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("3) Validate Bars")]
        public int ValidateBars
        {
            get { return validateBars; }
            set { validateBars = value; }
        }

        [Description("ValidatePips")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("4) Validate Pips")]
        public int ValidatePips
        {
            get { return validatePips; }
            set { validatePips = value; }
        }

        [Description("ValidationDots")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("5) Validation Dots")]
        public bool ValidationDots
        {
            get { return validationDots; }
            set { validationDots = value; }
        }

        [Description("Backtest")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("6) Backtest")]
        public bool Backtest
        {
            get { return backtest; }
            set { backtest = value; }
        }


        [Description("BlockAlarmTimes")]
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("1) Block Alarm Times")]
        public bool BlockAlarmTimes
        {
            get { return zeroTime; }
            set { zeroTime = value; }
        }

        [Description("noAlarmsStart")]
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("2) No Alarms Start")]
        public string NoAlarmsStart
        {
            get { return noAlarmsStart.ToString(); }
            // TimeSpan.Parse accepts text such as 06:00:00. Unparsable text throws a
            // FormatException from the setter.
            set { noAlarmsStart = TimeSpan.Parse(value); }
        }

        [Description("noAlarmsEnd")]
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("3) No Alarms End")]
        public string NoAlarmsEnd
        {
            get { return noAlarmsEnd.ToString(); }
            set { noAlarmsEnd = TimeSpan.Parse(value); }
        }


        /// <summary>
        /// Sell signal dots (plot 0), placed DotLoc ticks above the signal bar's high.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries BBHigh
        {
            get { return Values[0]; }
        }

        /// <summary>
        /// Buy signal dots (plot 1), placed DotLoc ticks below the signal bar's low.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries BBLow
        {
            get { return Values[1]; }
        }


        /// <summary>
        /// Validation levels of slot 0 for both sides, so a buy and a sell in slot 0 write to the
        /// same plot.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries Validation1
        {
            get { return Values[2]; }
        }

        /// <summary>
        /// Validation levels of slot 1 for both sides.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries Validation2
        {
            get { return Values[3]; }
        }

        /// <summary>
        /// For each bar, the largest bars-ago offset that the bar's update erased, or 0 if none. A
        /// reader can use it to tell how far back earlier plot values changed.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries ResetBack
        {
            get { return resetBackSeries; }
        }
        DataSeries resetBackSeries;

        /// <summary>
        /// Registers the four plots in the order that Values[0..3] and the STSet/STReset indices
        /// 0–3 rely on. The indicator computes only on closed bars.
        /// </summary>
        protected override void Initialize()
        {
            Name = " BB Reversal";
            Add(new Plot(new Pen(Color.Orange, 4), PlotStyle.Dot, "BB High"));
            Add(new Plot(new Pen(Color.Orange, 4), PlotStyle.Dot, "BB Low"));
            Add(new Plot(new Pen(Color.Orange, 1), PlotStyle.Dot, "Validation1"));
            Add(new Plot(new Pen(Color.Orange, 1), PlotStyle.Dot, "Validation2"));
            CalculateOnBarClose = true;
            Overlay = true;
            resetBackSeries = new DataSeries(this);



            if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
            {
                VendorLicense("Telnenix", "", "www.chart-vendor.example", "support@chart-vendor.example");
            }

        }


        /// <summary>
        /// Validation slots are advanced before the new-signal tests. A signal found on this bar is
        /// therefore first checked against its level on the next bar.
        /// </summary>
        protected override void OnBarUpdate()
        {
            // Largest bars-ago index erased during this update, written to ResetBack at the end.
            int maxRetroResetBars = 0;

            if (CurrentBar == 815)
                debugTag = 67;

            // The overlay is created and cleared on the first update; after that, each update
            // passes it the current bar number.
            if (po == null)
            {
                po = new PlotObjects(this, ChartControl);
                po.IsTracking = usePlotObjects;
                po.ClearObjects();
            }
            po.SetBar(CurrentBar);

            bool validateDots = ValidationDots;
            minTick = TickSize;

            bool isBBBuyBarPrimaryTest = false;
            bool isBBSellBarPrimaryTest = false;
            bool inNoAlarmTimeFrame = false;


            // bbRange is the band width that must reach minWickSize before any signal counts.
            double bbHigh = Bollinger(multStdDev, numStdDev).Upper[0];
            double bbLow = Bollinger(multStdDev, numStdDev).Lower[0];
            double bbRange = bbHigh - bbLow;
            // barSize floors the body at 3 ticks, so a zero body cannot divide by zero and a tiny
            // body cannot inflate the wick ratio.
            double barBody = Math.Max(Close[0], Open[0]) - Math.Min(Close[0], Open[0]);
            double barBodyHi = Math.Max(Close[0], Open[0]);
            double barBodyLo = Math.Min(Close[0], Open[0]);
            double barSize = Math.Max(barBody, minTick * (double) 3);
            double barTopWickSize = High[0] - barBodyHi;
            double barBottomWickSize = barBodyLo - Low[0];

        	// Tick-based thresholds are recomputed every bar from the current TickSize.
        	minWickSize = minWidth * minTick; 
			extendSLBBReversal = dotLoc * minTick;
			validSLBBReversal = validatePips * minTick;

            // A true value means alarms are allowed. It starts true, and only the block-time test
            // below can clear it.
            inNoAlarmTimeFrame = true;

            if (BlockAlarmTimes)
            {
                // Alarms stay allowed when start equals end. Otherwise, when start is later than
                // end, they need TimeGT(end) and TimeLE(start) together; when start is earlier
                // than end, either one is enough.
                if (
                    !(((noAlarmsEnd == noAlarmsStart)
                    ) ||
                    (((noAlarmsStart > noAlarmsEnd) && TimeGT(noAlarmsEnd) && TimeLE(noAlarmsStart))
                    || ((noAlarmsStart < noAlarmsEnd) && (TimeGT(noAlarmsEnd) || TimeLE(noAlarmsStart))))
                    )
                    )
                {
                    inNoAlarmTimeFrame = false;
                }
            }

            #region BB Reversal

            // Set and Reset
            for (int x = 0; x <= 1; x++)
            {
                // Sell
                if (validateDots && !Backtest && sellFlag[x] > 0)
                {
                    // A resolved sell slot erases its validation dots from sellFlag bars ago down
                    // to 1 bar ago, which runs from the signal bar to the previous bar. The erase
                    // is then marked done.
                    n1 = sellFlag[x];
                    while (n1 >= 1)
                    {
                        if (x == 0)
                        {
                            Validation1.Reset(n1);
                            STReset(2, n1);
                            maxRetroResetBars = Math.Max(maxRetroResetBars, n1);
                        }
                        else
                        {
                            Validation2.Reset(n1);
                            STReset(3, n1);
                            maxRetroResetBars = Math.Max(maxRetroResetBars, n1);
                        }
                        n1--;
                    }
                    sellFlag[x] = 0;
                }
                // In an active sell slot, the level is drawn on every bar until a low reaches it
                // or the count passes ValidateBars.
                if (sellRange[x] > 0)
                {
                    if (validateDots)
                    {
                        if (x == 0)
                        {
                            Validation1.Set(sellLowSig[x]);
                        }
                        else
                        {
                            Validation2.Set(sellLowSig[x]);
                        }
                    }

                    // A low at or below the level validates the signal: the slot goes idle and the
                    // signal dot stays. Example: signal at bar t and the level reached at t+2
                    // means sellRange was 2, so sellFlag 3 erases bars t to t+2 on bar t+3.
                    if (Low[0] > sellLowSig[x])
                    {
                        sellRange[x] = sellRange[x] + 1;
                    }
                    else
                    {
                        sellLow[x] = sellLowSig[x];
                        sellFlag[x] = sellRange[x] + 1;
                        sellRange[x] = 0;
                        sellLowSig[x] = 0;
                    }

                    // Timeout example with ValidateBars 5: the count reaches 6 on bar t+5, and the
                    // signal dot on bar t (5 bars ago) is erased. sellFlag 6 then erases
                    // validation dots t to t+5 on the next bar. This cannot fire on the bar that
                    // validated, because sellRange is 0 by then.
                    if (sellRange[x] > validateBars && Low[0] > sellLowSig[x])
                    {
                        BBHigh.Reset(sellRange[x] - 1);
                        STReset(0, sellRange[x] - 1);

                        maxRetroResetBars = Math.Max(maxRetroResetBars, sellRange[x] - 1);
                        sellLow[x] = sellLowSig[x];
                        sellFlag[x] = sellRange[x];
                        sellRange[x] = 0;
                    }
                }

                // Buy
                if (validateDots && !Backtest && buyFlag[x] > 0)
                {
                    // Same erase as for sells, using buyFlag as the count.
                    n1 = buyFlag[x];
                    while (n1 >= 1)
                    {
                        if (x == 0)
                        {
                            Validation1.Reset(n1);
                            STReset(2, n1);
                            maxRetroResetBars = Math.Max(maxRetroResetBars, n1);
                        }
                        else
                        {
                            Validation2.Reset(n1);
                            STReset(3, n1);
                            maxRetroResetBars = Math.Max(maxRetroResetBars, n1);
                        }
                        n1--;
                    }
                    buyFlag[x] = 0;
                }
                // An active buy slot has its level above the bar; a high at or above buyHiSig
                // validates the signal.
                if (buyLowFlag[x] > 0)
                {
                    if (validateDots)
                    {
                        if (x == 0)
                        {
                            Validation1.Set(buyHiSig[x]);
                        }
                        else
                        {
                            Validation2.Set(buyHiSig[x]);
                        }
                    }

                    if (High[0] < buyHiSig[x])
                    {
                        buyLowFlag[x] = buyLowFlag[x] + 1;
                    }
                    else
                    {
                        buyHi[x] = buyHiSig[x];
                        buyFlag[x] = buyLowFlag[x] + 1;
                        buyLowFlag[x] = 0;
                        buyHiSig[x] = 0;
                    }

                    // A timeout erases the BBLow dot on the signal bar, exactly as for sells.
                    if (buyLowFlag[x] > validateBars && High[0] < buyHiSig[x])
                    {
                        BBLow.Reset(buyLowFlag[x] - 1);
                        STReset(1, buyLowFlag[x] - 1);

                        maxRetroResetBars = Math.Max(maxRetroResetBars, buyLowFlag[x] - 1);
                        buyHi[x] = buyHiSig[x];
                        buyFlag[x] = buyLowFlag[x];
                        buyLowFlag[x] = 0;
                    }
                }
            }

            // Set
            if (CurrentBar > 1 && High[0] > bbHigh && Low[0] > bbHigh && bbRange >= minWickSize && (double) barTopWickSize/barSize >= minWickRatio && barBodyHi > SMA(Low, 5)[0])
            {
                // The whole bar lies above the upper band, the band is at least MinWidth ticks
                // wide, the upper wick is at least twice barSize, and the body top is above the
                // 5-bar average of lows. With a 0.25 tick and a 2-tick body, barSize is 0.75, so
                // the upper wick must reach 1.5.
                isBBSellBarPrimaryTest = true;
            }


            if (CurrentBar > 1 && High[0] < bbLow && Low[0] < bbLow && bbRange >= minWickSize && (double) barBottomWickSize/barSize >= minWickRatio && barBodyLo < SMA(High, 5)[0])
            {
                // Mirror of the sell test below the lower band, using the lower wick and the 5-bar
                // average of highs.
                isBBBuyBarPrimaryTest = true;
            }

            if (isBBSellBarPrimaryTest)
            {
                BBHigh.Set(High[0] + extendSLBBReversal);
                STSet(0, 0, High[0] + extendSLBBReversal);

                if (validateBars > 0 && validatePips > 0)
                {
                    // Slots alternate, so at most two sell signals are tracked. A third replaces
                    // the older slot's tracking.
                    sellIndex = (sellIndex + 1) % 2;
                    sellRange[sellIndex] = 1;

                    // wickSize is the lower (inner) wick in ticks. With ValidatePips 1, a 0.25
                    // tick and a low of 100.00, a wick of 3 ticks or less gives a level of 99.25;
                    // a larger wick gives 99.75.
                    wickSize = (double) (Math.Min(Open[0], Close[0]) - Low[0])/minTick;
                    if (wickSize <= smallWickRatio)
                    {
                        sellLowSig[sellIndex] = Math.Min(Low[0] - validSLBBReversal, Low[0] - 3 * minTick);
                    }
                    else
                    {
                        sellLowSig[sellIndex] = Low[0] - validSLBBReversal;
                    }
                    sellHigh[sellIndex] = High[0] + extendSLBBReversal;
                    // The signal bar itself gets the first validation dot of its slot.
                    if (validateDots)
                    {
                        if (sellIndex == 0)
                        {
                            Validation1.Set(sellLowSig[sellIndex]);
                        }
                        else
                        {
                            Validation2.Set(sellLowSig[sellIndex]);
                        }
                    }
                }

                // Alarms fire only on real-time bars outside the blocked window. The text holds
                // the bar period, the low and the inner wick in ticks.
                if (!Historical && inNoAlarmTimeFrame)
                {
                    alarmMessage = "";
                    alarmMessage = Bars.Period.ToString();
                    alarmMessage += string.Format(" - BB Reversal Sell. Low: {0} Wick: {1:F0}", FormatPrice(Low[0]), wickSize);
                    alarmFired(alarmMessage, false);
                }
            }

            if (isBBBuyBarPrimaryTest)
            {
                BBLow.Set(Low[0] - extendSLBBReversal);
                STSet(1, 0, Low[0] - extendSLBBReversal);

                if (validateBars > 0 && validatePips > 0)
                {
                    buyIndex = (buyIndex + 1) % 2;
                    buyLowFlag[buyIndex] = 1;

                    // This is the upper wick in ticks. When it is 3 ticks or less, the buy level
                    // sits at least 3 ticks above the high.
                    wickSize = (double) (High[0] - Math.Max(Open[0], Close[0]))/minTick;
                    if (wickSize <= smallWickRatio)
                    {
                        buyHiSig[buyIndex] = Math.Max(High[0] + validSLBBReversal, High[0] + 3 * minTick);
                    }
                    else
                    {
                        buyHiSig[buyIndex] = High[0] + validSLBBReversal;
                    }
                    buyLow[buyIndex] = Low[0] - extendSLBBReversal;
                    if (validateDots)
                    {
                        if (buyIndex == 0)
                        {
                            Validation1.Set(buyHiSig[buyIndex]);
                        }
                        else
                        {
                            Validation2.Set(buyHiSig[buyIndex]);
                        }
                    }
                }

                // Passing true marks the alarm as bullish, which picks blue instead of red.
                if (!Historical && inNoAlarmTimeFrame)
                {
                    alarmMessage = "";
                    alarmMessage = Bars.Period.ToString();
                    alarmMessage += string.Format(" - BB Reversal Buy. High: {0} Wick: {1:F0}", FormatPrice(High[0]), wickSize);
                    alarmFired(alarmMessage, true);
                }
            }
            // Written every bar, and 0 when nothing in the past was erased.
            resetBackSeries.Set(maxRetroResetBars);

            #endregion
        }


        /// <summary>
        /// Raises one alarm, either through the overlay (an alert object plus a sound object) or
        /// through the platform Alert with a 10-second rearm, a white back color and a blue or red
        /// fore color. Mail goes out only on real-time bars with a non-empty address, sent from and
        /// to that same address.
        /// </summary>
        private void alarmFired(String text, bool bullishSignal)
        {
            string emailSubject = string.Format("Alert {0} {1} {2}", Time[0], Bars.Instrument.FullName, Bars.Period.ToString());
            if (usePlotObjects == false)
            {
                Alert("BBReversal", Priority.Medium, text, SoundAlertName, 10, Color.White, bullishSignal ? Color.Blue : Color.Red);
            }
            else
            {
                po.RegisterObject(new PlotObjects.AlertObject(text, Color.White, bullishSignal ? Color.Blue : Color.Red, emailSubject));
                po.RegisterObject(new PlotObjects.PlayObject(SoundAlertName));
            }
            
            if (EmailAdress.Length > 0 && !Historical)
            {
                SendMail(EmailAdress, EmailAdress, emailSubject, text);
            }
        }

        #region Properties


        [Description("Sound Alert File Name")]
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("4) Sound Alert File Name")]
        public string SoundAlertName
        {
            get { return soundAlertName; }
            set { soundAlertName = value; }
        }


        [Description("Email Address")]
        [GridCategory("Alarm")]
        [Gui.Design.DisplayName("5) Email Address")]
        public string EmailAdress
        {
            get { return emailAddress; }
            set { emailAddress = value; }
        }


        #endregion
        #region Chart overlay members

        /// <summary>
        /// Switches alerts to the overlay path. po.IsTracking is set only when po is created, so it
        /// keeps its earlier value.
        /// </summary>
        public void SetSolraRia()
        {
            usePlotObjects = true;
        }
        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return po; }
        }
        public void ClearMouseClicks()
        {
        }
        public void SetMouseClick(int barNo, double price)
        {
        }
        public void ButtonOp(String op)
        {
        }
        #endregion
        #region Painting
        /// <summary>
        /// Returns a constant color that does not depend on signals.
        /// </summary>
        public Color GetPaintBarColor()
        {
            return Color.Blue;
        }

        /// <summary>
        /// Windows Forms: Rendering 
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            // Base drawing comes first, then the overlay on top. po is null until the first bar
            // update.
            base.Plot(graphics, bounds, min, max);
            if (po != null)
                po.Plot(graphics, bounds, min, max);
        }
        #endregion

    }
}
