/*
 * Measures buying versus selling pressure on live ticks and plots it as a colored histogram in its
 * own panel. A handler on the indicator's MarketData keeps the latest best bid and ask. On each
 * real-time tick, the newly traded volume goes to the bid or ask side by comparing the last price
 * with those quotes. The imbalance 100 × (ask − bid) / (ask + bid) is smoothed by an EMA of Period
 * bars into VolumeRatioSeries, and historical bars plot 0. Each bar's color is a gradient between
 * DownColor and UpColor, stored as an ARGB number and read back by the custom Plot override.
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
using NinjaTrader.Gui.Design;
#endregion

// This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.Indicator
{
	[Description("VZ Ratio")]
	[Gui.Design.DisplayName(" VZ Ratio")]
	public class VZRatio : Indicator
	{
        /// <summary>
        /// Each bar's histogram color as an ARGB integer stored in a double. The integer fits
        /// exactly, so the cast back in plot2colorHistogram restores the color.
        /// </summary>
        [XmlIgnore]
        private DataSeries redGreenColor;
        /// <summary>
        /// Guards RegisterMarketData so the handler is attached only once; OnTermination clears it.
        /// </summary>
        internal bool isSubscribed = false;
 
        private MarketData marketDataCoro;
        private bool lastAskSideIsTrade;
        /// <summary>
        /// Latest quotes from MarketDataCoro; all start at 0 until the first bid and ask arrive.
        /// </summary>
        private double bestAskPrice; private long bestAskSize;
        private double bestBidPrice; private long bestBidSize;
        /// <summary>
        /// Raw per-tick imbalance in the range -100..100, before smoothing.
        /// </summary>
        private DataSeries tickColor;
        /// <summary>
        /// Absolute value of the smoothed ratio, used only for the color range.
        /// </summary>
        private DataSeries filteredVolZone;

        private long IntermediaryCumulativeBid;    // summed bid sizes of trades at and below bidBestPrice
        private long IntermediaryCumulativeAsk;    // summed ask sizes of trades at or above askBestPrice
        /// <summary>
        /// Bar volume seen on the previous tick, so each tick's traded volume is the difference.
        /// </summary>
        private long TickVolume; 


	#region Properties
        private int period = 14;
        private int colorNormLength = 14;  //The number of bars we look back over to set the BB color for coloring the boxes, etc.
        /// <summary>
        /// Period
        /// </summary>
        [Description("Period")]
        [Category("Parameters")]
        [Gui.Design.DisplayName("Avg Length")]
        public int Period
        {
          get { return period; }
          set { period = value; }
        }

        /// <summary>
        /// Number of bars over which to normalize the indicator for gradient coloring.  See also:  comments in function NormGradientColor.
        /// </summary>
        [Description("Number of bars over which to normalize the indicator for gradient coloring.  See also:  comments in function NormGradientColor.")]
        [Category("Parameters")]
        [Gui.Design.DisplayName("ColorNormLength")]
        public int ColorNormLength
        {
          get { return colorNormLength; }
          set { colorNormLength = value; }
        }
        
        private Color upColor = Color.Green;
        [Description("Up Color")]
        [Category("Display")]
        [Gui.Design.DisplayName("Up Color")]
        [VisualizationOnly]
        [XmlIgnore()]
        public Color UpColor
        {
			set {	upColor = value;						}
			get {	return upColor;							}
		}
        /// <summary>
        /// Text form of UpColor for saving, because UpColor itself is excluded from XML.
        /// </summary>
        [Browsable(false)]		
        public string UpColorSerialize
        {
			get { return SerializableColor.ToString(UpColor);				}
			set { UpColor = SerializableColor.FromString(value);	}
		}
        private Color downColor = Color.Red;
        [Description("Down Color")]
        [Category("Display")]
        [Gui.Design.DisplayName("Down Color")]
        [VisualizationOnly]
        [XmlIgnore()]
        public Color DownColor
        {
			set {	downColor = value;						}
			get {	return downColor;							}
		}
        /// <summary>
        /// Text form of DownColor for saving.
        /// </summary>
        [Browsable(false)]		
        public string DownColorSerialize
        {
			get { return SerializableColor.ToString(DownColor);				}
			set { DownColor = SerializableColor.FromString(value);	}
		}
		/// <summary>
		/// Used for Pressure Calc:
		/// </summary>
		public enum PressureCalculationType
		{
			/// <summary>
			/// Counts volume traded at or through the quoted price.
			/// </summary>
			TradedVolume,
			/// <summary>
			/// Sums the quoted bid and ask sizes on every tick instead.
			/// </summary>
			SizeAtBidAsk,
		}

		/// <summary>
		/// Selects which of the two pressure branches OnLicensedBarUpdate runs.
		/// </summary>
		private PressureCalculationType pressureCalculationType = PressureCalculationType.TradedVolume;
        /// <summary>
        /// Traded-volume deltas below this value are counted as zero.
        /// </summary>
        private int MinTradeSizeToConsider;
	#endregion

	#region Overrides

	/// <summary>
	/// Calculation runs on every tick, which the tick-by-tick split of volume depends on.
	/// </summary>
	protected override void Initialize()
	{
        Name = "VZ Ratio";
        Add(new Plot(new Pen(Color.MediumBlue, 4), PlotStyle.Bar, "Up"));
        Add(new Plot(new Pen(Color.Firebrick, 4), PlotStyle.Bar, "Down"));
        Add(new Line(Color.FromKnownColor(KnownColor.Black), 0, "Zero"));
        CalculateOnBarClose = false;
        Overlay = false; // Turn off the "Draw On Price Panel" option since we don't want this to plot on the price panel.
        PriceTypeSupported = false;
        tickColor = new DataSeries(this);
        filteredVolZone = new DataSeries(this);
        redGreenColor = new DataSeries(this);
    }

    /// <summary>
    /// The calculation runs only when the license check passes; otherwise the bar is left unset.
    /// </summary>
    protected override void OnBarUpdate()
    {
        if (!CheckLicense("Final", "ValueZone", "support@indicator-vendor.example", "www.indicator-vendor.example", 1.0))
        {
            return;
        }
        OnLicensedBarUpdate();
    }

    /// <summary>
    /// The work of a licensed tick: classifies the traded volume against the best bid and ask and
    /// plots the averaged ratio.
    /// </summary>
    internal void OnLicensedBarUpdate()
    {
        // Attaches the quote handler on the first call where MarketData exists.
        RegisterMarketData();

        long deltaTradedVolume = 0;

        // Volume[0] is the bar's running volume. The first tick takes all of it and later ticks
        // take the growth, so 120 followed by 135 gives 15.
        if (FirstTickOfBar)
            deltaTradedVolume = (long)Volume[0];
        else
            deltaTradedVolume = (long)Volume[0] - TickVolume;

        TickVolume = (long)Volume[0];

        // Bid and ask quotes only exist live, so historical bars plot 0.
        if (Historical == false)
        {
            deltaTradedVolume = deltaTradedVolume >= MinTradeSizeToConsider ? deltaTradedVolume : 0;                 //Ignore small trades.
            // A last price at or under the best bid counts as a sell, and at or over the best ask
            // as a buy; a price between them is neither. Before any quote arrives both prices are
            // 0, so every positive price counts as a buy.
            double range = Close[0];
            bool sell = (range <= bestBidPrice);
            bool buy = (range >= bestAskPrice);
            
            if (pressureCalculationType == PressureCalculationType.TradedVolume)
            {
                // The first tick restarts both sums. A tick that is not a sell goes to the ask
                // side even when its price lies between the quotes.
                if (FirstTickOfBar)
                {
                    if (sell)
                    {
                        IntermediaryCumulativeBid = deltaTradedVolume;
                        IntermediaryCumulativeAsk = 0;
                    }
                    else // assume buy
                    {
                        IntermediaryCumulativeBid = 0;
                        IntermediaryCumulativeAsk = deltaTradedVolume;
                    }
                }
                else
                {
                    // On later ticks, volume is added only when the price is at or through a
                    // quote.
                    if (sell)
                    {
                        IntermediaryCumulativeBid += deltaTradedVolume;

                    }
                    else if (buy)
                    {
                        IntermediaryCumulativeAsk += deltaTradedVolume;
                    }
                }
            }
            else
            {
                // Size mode restarts on the bar's first tick, then adds the quoted sizes on every
                // tick.
                if (FirstTickOfBar)
                {
                    IntermediaryCumulativeBid = 0;
                    IntermediaryCumulativeAsk = 0;
                }

                IntermediaryCumulativeBid += bestBidSize;
                IntermediaryCumulativeAsk += bestAskSize;
            }


            // The ratio is computed in long arithmetic, so it truncates before becoming a double.
            // Ask 2 and bid 1 give 100 / 3 = 33, and when both sums are 0 it stays 0.
            double calc = 0.0;
            if (IntermediaryCumulativeAsk + IntermediaryCumulativeBid > 0)
            {
                calc = ((100 * (IntermediaryCumulativeAsk - IntermediaryCumulativeBid)) / (IntermediaryCumulativeAsk + IntermediaryCumulativeBid));
            }
            tickColor.Set(calc);
            
            // Smoothed over Period bars; the last tick of a bar sets that bar's value.
            double result = EMA(tickColor, Period)[0];
            this.VolumeRatioSeries.Set(result);
            
            this.filteredVolZone.Set(Math.Abs(result));
            // Stochastic position of the absolute ratio within its ColorNormLength-bar range, from
            // 0 to 100. A flat range yields 0.
            double min = MIN(filteredVolZone, ColorNormLength)[0];
            double max = MAX(filteredVolZone, ColorNormLength)[0];
            
            double stDivide = filteredVolZone[0] - min;
            double stDivider = max - min;
            double stStoc;
            if (stDivider > 0)
            {
                stStoc = (stDivide / stDivider) * 100.0;
            }
            else
            {
                stStoc = 0;
            }

            
            // The sign restores direction, giving a value in -100..100. Example: a ratio of -20
            // with a range of 5..25 scores 75, so the value is -75, which mixes 87.5% DownColor
            // with 12.5% UpColor.
            Color aColor = VZRatio.GradientColor((Math.Sign(result) * stStoc), -100,100, DownColor, UpColor);
            redGreenColor.Set((double)aColor.ToArgb());
        }
        else
        {
            this.VolumeRatioSeries.Set(0.0);
        }
      
    }
    #endregion

    #region gradient color functions
    public static Color GradientColor(double Value, double Min, double Max, Color MinColor, Color MaxColor)
    {
      return VZRatio.MixColor(Value, Min, Max, MinColor, MaxColor);
    }
        /// <summary>
        /// Blends linearly from C1 at Min to C2 at Max and clamps to the end colors outside that
        /// range. The result is fully opaque because FromArgb receives only red, green and blue.
        /// </summary>
        public static Color MixColor(double Value, double Min, double Max, Color C1, Color C2)
        {
            if (Value < Min)
                return C1;
            if (Value > Max)
                return C2;

            double dHeight = Max - Min;
            double dFromHigh = Max - Value;
            double dFromLow = Value - Min;

            return Color.FromArgb((int)((((C1.R * dFromHigh) + (C2.R * dFromLow)) / dHeight)),
                                        (int)((((C1.G * dFromHigh) + (C2.G * dFromLow)) / dHeight)),
                                        (int)((((C1.B * dFromHigh) + (C2.B * dFromLow)) / dHeight)));
        }
    #endregion

    #region Properties
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries VolumeRatioSeries
        {
            get { return Values[0]; }
        }



    #endregion

        private void RegisterMarketData()
        {
            if (!isSubscribed && MarketData != null)
            {
                marketDataCoro = MarketData;
                marketDataCoro.MarketDataItem += MarketDataCoro;                                          // Register

                isSubscribed = true;
            }
        }

        /// <summary>
        /// Detaches the handler so the feed stops calling this instance. Resetting the flag lets a
        /// later RegisterMarketData subscribe again.
        /// </summary>
        protected override void OnTermination()
        {
            if (marketDataCoro != null)
            {
                log("DATA: Disposing, Unregister MarketData {0}", new object[] { GetHashCode() });
                marketDataCoro.MarketDataItem -= MarketDataCoro;                                          // Unregister to prevent chart recalculations from bombing with null exceptions, or the original memory leak
            }
            
            isSubscribed = false;
        }

        /// <summary>
        /// Keeps the latest best ask and bid price and size, ignoring other data types.
        /// lastAskSideIsTrade becomes false when the ask rises and true when the bid falls.
        /// </summary>
        private void MarketDataCoro(object Sender, MarketDataEventArgs e)
        {
            double newPrice = e.Price;
          
            if (e.MarketDataType == MarketDataType.Ask)
            {
                if (bestAskPrice < newPrice)
                    lastAskSideIsTrade = false;

                bestAskPrice = newPrice;
                bestAskSize = e.Volume;
            }
            else if (e.MarketDataType == MarketDataType.Bid)
            {
                if (bestBidPrice > newPrice)
                    lastAskSideIsTrade = true;

                bestBidPrice = newPrice;
                bestBidSize = e.Volume;
            }
        }



  #region redGreenColoring
        #region gradient functions
        /// <summary>
        /// Draws one vertical line per visible bar, from the zero level to the series value,
        /// colored by the ARGB value stored for that bar.
        /// </summary>
        public void plot2colorHistogram(Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries, Pen pen)
        {
            if (Bars == null)
                return;

            //Set up for drawing - inlcuding the thickness of the line:
            int barPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);
            // With bar-close calculation, the rightmost forming bar has no value yet and is
            // skipped.
            int lastActiveIndex = CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1;
            // A clone is recolored so the plot's own pen stays unchanged; the clone is disposed
            // after the loop.
            Pen colorPen = (Pen)pen.Clone();

            // The lower bound works out to 0, so slots run from the rightmost painted bar back to
            // the first.
            for (int i = lastActiveIndex; i >= (ChartControl.BarsPainted - ChartControl.BarsPainted); i--)
            {
                try
                {
                    // Converts a painted slot to an absolute bar index. With LastBarPainted 500
                    // and 100 bars painted, slot 99 is bar 500 and slot 0 is bar 401.
                    int fromIndex = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + i;


                    // Unless the chart shows warm-up bars, bars before BarsRequired, allowing for
                    // displacement, are not drawn.
                    if (!ChartControl.ShowBarsRequired)
                        if (fromIndex - Displacement < BarsRequired)
                            continue;

                    if (fromIndex < 0 || fromIndex >= series.Count)
                        continue;

                    double currentValue = series.Get(fromIndex);

                    if (double.IsNaN(currentValue))
                        continue;
                    if (!series.IsValidPlot(fromIndex))
                        continue;

                    // Bar centers step BarSpace pixels leftward from the right margin, with slot
                    // BarsPainted − 1 at the right edge.
                    int barCenter = ChartControl.CanvasRight - ChartControl.BarMarginRight - barPaintWidth / 2 - (ChartControl.BarsPainted - 1) * ChartControl.BarSpace + i * ChartControl.BarSpace;

                    // The value maps max to the top of bounds and min to the bottom. volumeY0 is
                    // the zero line, so lines grow upward for positive values and downward for
                    // negative ones.
                    int volumeCenter = (int)(bounds.Y + bounds.Height - (currentValue - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);

                    int volumeY0 = (int)(bounds.Y + bounds.Height - (0.0 - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);
                    Color g = Color.FromArgb((int)(colorSeries.Get(fromIndex)));
                    colorPen.Color = g;
                    graphics.DrawLine(colorPen, barCenter, volumeCenter, barCenter, volumeY0);

                }
                catch (Exception ex)
                {
                    // A failure on one bar is logged with its slot, and the loop moves on to the
                    // next.
                    LogException(string.Format("plot2colorHistogram:{0}", i), ex);
                }
            }	// for...
            colorPen.Dispose();
        }

        #endregion

        /// <summary>
        /// Windows Forms: Rendering 
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            try
            {
                // The smoothing mode is switched for the histogram and put back afterwards.
                SmoothingMode mode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                // Only plot 0 is drawn here, using the stored per-bar colors.
                this.plot2colorHistogram(graphics, bounds, min, max, this.VolumeRatioSeries, this.redGreenColor, Plots[0].Pen);

                graphics.SmoothingMode = mode;
            }
            catch (Exception ex)
            {
                LogException(string.Format("Plot:"), ex);
            }
        }
        #endregion

    } //end class
}//end namespace
