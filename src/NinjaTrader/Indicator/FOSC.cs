#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Forecast Oscillator: the percentage gap between the input and the one-bar time series
	/// forecast made on the bar before.
	/// </summary>
	[Description("The FOSC (Forecast Oscillator) expresses the difference between the actual price and the Time Series Forecast price as a percentage of the actual price.")]
	public class FOSC : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "FOSC"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no earlier forecast; a zero input gives 0 instead of dividing by
			// zero.
			if (CurrentBar == 0 || Input[0] == 0)
			{
				Value.Set(0);
				return;
			}
			Value.Set(100 * (Input[0] - TSF(Input, 1, Period)[1]) / Input[0]);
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
