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
    /// The Maximum shows the maximum of the last n bars.
    /// </summary>
    [Description("The Maximum shows the maximum of the last n bars.")]
    public class MAX : Indicator
    {
		
        #region Variables
        // Wizard generated variables
            private int period = 14; // Default setting for Period
        // User defined variables (add any user defined variables below)
        #endregion
        /// <summary>
        /// This method is used to configure the indicator and is called once before any bar data is loaded.
        /// </summary>
        protected override void Initialize()
        {
            Add(new Plot(Color.Green, "MAX"));
            Overlay				= true;
            PriceTypeSupported	= true;
        }
        /// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
            // Starting at double.MinValue means the first input always replaces it.
            double	maxValue = double.MinValue;
 			// On early bars it scans only the bars that exist. At CurrentBar 3 with Period 14, it
 			// looks at 4 values, indexes 3 down to 0.
 			for (int idx = Math.Min( CurrentBar, Period - 1); idx >= 0; idx--)
			{
				maxValue = Math.Max( maxValue, Input[idx]);
			}
			Value.Set( maxValue);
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
                // Period is at least 1, so the loop always reads the current bar.
                period = Math.Max(1, value);
            }
        }
        #endregion
    }
}
