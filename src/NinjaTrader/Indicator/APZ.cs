/*
 * Draws a channel on the price panel: the centre is an EMA of an EMA of the input over period2,
 * the rounded square root of Period, and each band sits BandPct times an EMA of the bar range
 * (over Period) away from that centre.
 */
namespace NinjaTrader.Indicator
{
    #region Using declarations
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;
    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using NinjaTrader.Gui.Chart;
    #endregion

    /// <summary>
    /// The APZ (Adaptive Prize Zone) forms a steady channel based on double smoothed exponential moving averages
    /// around the average price.
    /// </summary>
    [Description("The APZ (Adaptive Prize Zone) forms a steady channel based on double smoothed exponential moving averages around the average price.")]
    public class APZ : NinjaTrader.Indicator.Indicator
    {
		private double bandPct = 2;
		private int period = 20;
        private int period2;

        #region Initialize
		/// <summary>
		/// This function is called when the indicator is initialized.
		/// </summary>
		protected override void Initialize()
		{
            Add(new Plot(Color.OrangeRed, PlotStyle.Line, "Lower"));
            Add(new Plot(Color.OrangeRed, PlotStyle.Line, "Upper"));
            // Assigning the defaults through the setters applies their lower bounds and fills
            // period2, which no field initialiser sets.
            BandPct = bandPct;
            Period = period;
            Overlay = true;
		}
        #endregion

        #region OnBarUpdate
		protected override void OnBarUpdate()
		{
			// No bands are produced for the first Period bars.
			if (CurrentBar < Period) 
				return;

            EMA mov = EMA( EMA( period2 ), period2 );

            // Example: BandPct 2 and an average range of 1.5 give a half-width of 3, so a centre
            // of 100 plots Lower 97 and Upper 103.
            double bandwidth = BandPct * EMA( Range(), Period )[0];
            Lower.Set(mov[0] - bandwidth);
            Upper.Set(mov[0] + bandwidth);
		}
        #endregion

        #region Properties
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries Lower
		{
			get { return Values[0]; }
		}
		
		[Browsable(false)]
        [XmlIgnore()]
		public DataSeries Upper
		{
			get { return Values[1]; }
		}

		[Description("Deviation factor")]
		[Category("Parameters")]
		public double BandPct
		{
			get { return bandPct; }
            set { bandPct = Math.Max(1, value); }
		}
		
		[Description("Number of bars used  for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
            set 
            { 
                period = Math.Max(1, value);
                // Convert.ToInt32 rounds to nearest: Period 20 gives sqrt 4.47, so period2 is 4;
                // Period 9 gives 3.
                period2 = Convert.ToInt32(Math.Sqrt(Convert.ToDouble( value )));
            }
		}
        #endregion
    }
}
