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
    /// The VMA (Variable Moving Average, also known as VIDYA or Variable Index Dynamic Average) is an exponential
    /// moving average that automatically adjusts the smoothing weight based on the volatility of the data series.
    /// VMA solves a problem with most moving averages. In times of low volatility, such as when the price is trending,
    /// the moving average time period should be shorter to be sensitive to the inevitable break in the trend.
    /// Whereas, in more volatile non-trending times, the moving average time period should be longer to filter out
    /// the choppiness.
    /// VIDYA uses the CMO indicator for it's internal volatility calculations. Both the VMA and the CMO period are adjustable.
    /// </summary>
    [Description("The VMA (Variable Moving Average, also known as VIDYA or Variable Index Dynamic Average) is an exponential moving average that automatically adjusts the smoothing weight based on the volatility of the data series. VMA solves a problem with most moving averages. In times of low volatility, such as when the price is trending, the moving average time period should be shorter to be sensitive to the inevitable break in the trend. Whereas, in more volatile non-trending times, the moving average time period should be longer to filter out the choppiness. VIDYA uses the CMO indicator for it's internal volatility calculations. Both the VMA and the CMO period are adjustable.")]
    public class VMA : NinjaTrader.Indicator.Indicator
    {
		private int period = 9;
        private int volatilityPeriod = 9;

        #region Initialize
		/// <summary>
		/// This function is called when the indicator is initialized.
		/// </summary>
		protected override void Initialize()
		{
            Add(new Plot(Color.Blue, "VMA"));
            Overlay = true;
            PriceTypeSupported = true;
		}
        #endregion

        #region OnBarUpdate
		/// <summary>
		/// Called everytime the indicator updates itself.  You can use this function to update data series used to plot
		/// the indicator, and manage other aspects of your indicator.
		/// </summary>
		protected override void OnBarUpdate()
		{
            // The first bar has no previous value to blend with, so it is seeded with the input.
            if (CurrentBar == 0)
            {
                Value.Set(Input[0]);
                return;
            }

            // Base EMA weight: period 9 gives 0.2, and period 1 gives 1.
            double alpha = 2.0 / (period + 1);
            // The absolute CMO scaled to 0..1 sets how much of that base weight applies.
            double cmoAlpha = Math.Abs(CMO(Input, volatilityPeriod)[0]) / 100.0;

            // The effective weight is alpha times cmoAlpha: with 0.2 and a CMO of 50 the new input
            // gets 0.1 and the prior value 0.9. A CMO of 0 leaves the average unchanged.
            double currentValue = alpha * cmoAlpha * Input[0] + (1 - alpha * cmoAlpha) * Value[1];
            Value.Set(currentValue);
		}
        #endregion

        #region Properties
        [Description("VMA period.")]
        [Category("Parameters")]
        public int Period
        {
            get { return period; }
            set { period = Math.Max(1, value); }
        }

        [Description("Period used to calculate the CMO-based volatility index.")]
        [Category("Parameters")]
        [Gui.Design.DisplayName("Volatility period")]
        public int VolatilityPeriod
        {
            get { return volatilityPeriod; }
            set { volatilityPeriod = Math.Max(1, value); }
        }
        #endregion
    }
}
