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
	/// Exponential moving average of the input series.
	/// </summary>
	[Description("The EMA (Exponential Moving Average) is an indicator that shows the average value of a security's price over a period of time. When calculating a moving average, the EMA applies more weight to recent prices than the SMA.")]
	public class EMA : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "EMA"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first value is the input itself; after that each bar moves the average by
			// 2 / (Period + 1) of the gap. Period 3 with inputs 2, 4 gives 2, then 3.
			double k = 2.0 / (1 + Period);
			Value.Set(CurrentBar == 0 ? Input[0] : Input[0] * k + (1 - k) * Value[1]);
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
