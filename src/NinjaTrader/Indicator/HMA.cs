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
	/// The Hull moving average (HMA) solves the age old dilemma of making a moving average more responsive 
	/// to current price activity whilst maintaining curve smoothness. In fact the HMA almost eliminates 
	/// lag altogether and manages to improve smoothing at the same time. This indicator employs WMA 
	/// calculations to thwart the common weighted moving average (WMA) problem of large lags when using 
	/// long time periods.
	/// </summary>
	[Description("The Hull Moving Average (HMA) employs weighted MA calculations to offer superior smoothing, and much less lag, over traditional SMA indicators.")]
	public class HMA : Indicator
	{
		#region Variables
		private int period = 21;
		private DataSeries diff;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar
		/// data is loaded
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "HMA"));

			Overlay = true;
			PriceTypeSupported = true;

			diff = new DataSeries(this);
		}

		protected override void OnBarUpdate()
		{
			// Example with Period 21: 2 * WMA(10) - WMA(21). Integer division floors odd periods.
			double nPeriod1 = 2 * WMA(Input, (int)Period / 2)[0];
			double nPeriod2 = WMA(Input, Period)[0];
			diff.Set(nPeriod1 - nPeriod2);

			// The difference is smoothed over the floor of sqrt(Period), which is 4 for Period 21.
			Value.Set(WMA(diff, (int)Math.Sqrt(Period))[0]);

		}
		#region Properties
		[Description("Number of bars used for calculation")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
