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
// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Chaikin Oscillator.
    /// </summary>
    [Description("Chaikin Oscillator.")]
    public class ChaikinOscillator : Indicator
    {
        #region Variables
        // Wizard generated variables
            private int fast = 3; // Default setting for Fast
            private int slow = 10; // Default setting for Slow
        // User defined variables (add any user defined variables below)
        private DataSeries	adl	= null;
        private DataSeries	mfv	= null;
        #endregion
        /// <summary>
        /// This method is used to configure the indicator and is called once before any bar data is loaded.
        /// </summary>
        protected override void Initialize()
        {
            Add(new Plot(Color.Orange, Name));
			adl	= new DataSeries( this);
			mfv	= new DataSeries( this);
		}
        /// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
			// Money flow volume, for example H 10, L 8, C 9.5, V 1000 gives 1000*(1.5-0.5)/2 =
			// 500. When H equals L the divisor becomes 1, and the numerator is then 0.
			mfv.Set( Volume[0] * ( Close[0] - Low[0] - ( High[0] - Close[0])) / ( High[0] - Low[0] == 0.0 ? 1.0 : High[0] - Low[0]));
			// Accumulation/distribution line: a running total of money flow volume, starting from
			// 0 on the first bar.
			adl.Set( mfv[0] + ( CurrentBar ==0 ? 0.0 : adl[1]));
			// Fast SMA minus slow SMA of the line. Nothing forces Fast to be below Slow.
			Value.Set( SMA( adl, Fast)[0] - SMA( adl, Slow)[0]);
		}
        #region Properties
		[Description("Number of bars for fast SMA")]
        [Category("Parameters")]
        public int Fast
		{
            get { return fast; }
            set {
                fast = Math.Max(1, value);
            }
        }
        [Description("Number of bars for slow SMA")]
        [Category("Parameters")]
        public int Slow
		{
            get { return slow; }
            set {
                slow = Math.Max(1, value);
            }
        }
        #endregion
    }
}
