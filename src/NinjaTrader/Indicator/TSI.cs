/*
 * Computes a double-smoothed momentum ratio. The one-bar change of the input and its absolute
 * value are each smoothed by an EMA over Slow and then over Fast, with the results kept in four
 * helper series. The plot is 100 times the smoothed change divided by the smoothed absolute
 * change.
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
    /// The TSI (True Strength Index) is a momentum-based indicator, developed by William Blau. Designed to determine both trend and overbought/oversold conditions, the TSI is applicable to intraday time frames as well as long term trading.
    /// </summary>
    [Description("The TSI (True Strength Index) is a momentum-based indicator, developed by William Blau. Designed to determine both trend and overbought/oversold conditions, the TSI is applicable to intraday time frames as well as long term trading.")]
    public class TSI : NinjaTrader.Indicator.Indicator
    {
        private int fast = 3;
        private int slow = 14;

        private DataSeries m3;
        private DataSeries m4;
        private DataSeries fsma;
        private DataSeries fsmam;

        #region Initialize
		/// <summary>
		/// This function is called when the indicator is initialized.
		/// </summary>
		protected override void Initialize()
		{
            Add(new Plot(Color.Green, "TSI"));
            m4 = new DataSeries(this);
            m3 = new DataSeries(this);
            fsmam = new DataSeries(this);
            fsma = new DataSeries(this);
		}
        #endregion

        #region OnBarUpdate
		protected override void OnBarUpdate()
		{
            // Seeding every series with 0 on the first bar gives the [1] reads below a defined
            // start, since there is no prior input to difference.
            if (CurrentBar == 0)
            {
                m4.Set(0);
                m3.Set(0);
                fsmam.Set(0);
                fsma.Set(0);
                Value.Set(0);
                return;
            }

            double m = Input[0] - Input[1];

            // EMA computed by hand with alpha 2/(1+n): Slow 14 gives 0.133 and Fast 3 gives 0.5,
            // so a first move of +2 yields fsma 0.267 and m3 0.133.
            fsma.Set(m * (2.0 / (1 + Slow)) + (1 - 2.0 / (1 + Slow)) * fsma[1]);
            m3.Set(fsma[0] * (2.0 / (1 + Fast)) + (1 - 2.0 / (1 + Fast)) * m3[1]);

            fsmam.Set(Math.Abs(m) * (2.0 / (1 + Slow)) + (1 - 2.0 / (1 + Slow)) * fsmam[1]);
            m4.Set(fsmam[0] * (2.0 / (1 + Fast)) + (1 - 2.0 / (1 + Fast)) * m4[1]);

            // Because Fast and Slow are at least 1, every weight is non-negative and m4 is never
            // below |m3|, so the value stays between -100 and 100 and steady rises give 100; a
            // flat series leaves m4 at 0 and plots 0 instead of dividing by zero.
            Value.Set(m4[0] == 0 ? 0 : (100.0 * m3[0] / m4[0]));
        }
        #endregion
        
        #region Properties
        [Description("Number of bars for fast EMA")]
        [Category("Parameters")]
        public int Fast
        {
            get { return fast; }
            set { fast = Math.Max(1, value); }
        }
        
        [Description("Number of bars for slow EMA")]
        [Category("Parameters")]
        public int Slow
        {
            get { return slow; }
            set { slow = Math.Max(1, value); }
        }
        #endregion
    }
}
