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
	/// Triangular moving average: a simple moving average of a simple moving average.
	/// </summary>
	[Description("The TMA (Triangular Moving Average) is a weighted moving average. Compared to the WMA which puts more weight on the latest price bar, the TMA puts more weight on the data in the middle of the specified period.")]
	public class TMA : Indicator
	{
		#region Variables
		private int period = 10;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "TMA"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// An odd Period n averages twice over (n + 1) / 2 bars; an even one over n / 2 and
			// n / 2 + 1 bars, so the weights rise and fall over n bars.
			int p1 = (Period % 2 == 1) ? (Period + 1) / 2 : Period / 2;
			int p2 = (Period % 2 == 1) ? p1 : p1 + 1;
			Value.Set(SMA(SMA(Input, p1), p2)[0]);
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
