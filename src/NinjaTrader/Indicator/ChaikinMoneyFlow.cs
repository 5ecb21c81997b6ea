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
    /// Chaikin Money Flow.
    /// </summary>
    [Description("Chaikin Money Flow.")]
    public class ChaikinMoneyFlow : Indicator
    {
        #region Variables
        // Wizard generated variables
            private int period = 21; // Default setting for Period
        // User defined variables (add any user defined variables below)
        DataSeries	mfv	= null;
        #endregion
        /// <summary>
        /// This method is used to configure the indicator and is called once before any bar data is loaded.
        /// </summary>
        protected override void Initialize()
        {
            Add(new Plot(Color.Orange, "Chaikin Money Flow"));
			mfv	= new DataSeries( this);
		}
        protected override void OnBarUpdate()
        {
			// Same money flow volume as ChaikinOscillator, with a divisor of 1 on bars where high
			// equals low.
			mfv.Set( Volume[0] * ( Close[0] - Low[0] - ( High[0] - Close[0])) / ( High[0] - Low[0] == 0.0 ? 1.0 : High[0] - Low[0]));
			// Each bar's money flow is within ±its volume, so the result stays between -100 and
			// 100. For example, flow sum 300 over volume sum 1200 gives 25.
			Value.Set( 100.0 * SUM( mfv, Period)[0] / SUM( Volume, Period)[0]);
		}
        #region Properties
        [Category("Parameters")]
        [Description("Numbers of bars used for calculations")]
        public int Period
        {
            get
            {
                return period;
            }
            set
            {
                period = Math.Max(1, value);
            }
        }
        #endregion
    }
}
