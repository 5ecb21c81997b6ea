#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The ROC (Rate-of-Change) is the percentage change of the input over the last Period bars.
	/// </summary>
	[Description("The ROC (Rate-of-Change) indicator displays the percent change between the current price and the price x-time periods ago.")]
	public class ROC : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "ROC"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Early bars compare with the first bar. A zero base value gives 0. 100 to 105
			// gives 5.
			double back = Input[Math.Min(CurrentBar, Period)];
			Value.Set(back == 0 ? 0 : 100 * (Input[0] - back) / back);
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
