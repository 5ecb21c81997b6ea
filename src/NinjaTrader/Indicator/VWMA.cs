#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using Final;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The VWMA (Volume-Weighted Moving Average) returns the volume-weighted moving average for the specified price series and period. VWMA is similar to a Simple Moving Average (SMA), but each bar of data is weighted by the bar's Volume. VWMA places more significance on the days with the largest volume and the least for the days with lowest volume for the period specified.
	/// </summary>
	[Description("The VWMA (Volume-Weighted Moving Average) returns the volume-weighted moving average for the specified price series and period. VWMA is similar to a Simple Moving Average (SMA), but each bar of data is weighted by the bar's Volume. VWMA places more significance on the days with the largest volume and the least for the days with lowest volume for the period specified.")]
	public class VWMA : Indicator
	{
		#region Variables
		private int	period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue,"VWMA"));

			Overlay			= true;
			PriceTypeSupported	= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Near the start of the chart fewer than Period bars exist. Example: CurrentBar 3
			// averages 4 bars.
			int toCount = Math.Min(CurrentBar + 1, period);

			double totalSum = 0;
			double totalVol = 0;

			for(int i = 0; i < toCount; i++)
			{
				// Example: prices 10 and 12 with volumes 100 and 300 give (1000 + 3600) / 400 =
				// 11.5.
				totalSum += Input[i] * Volume[i];
				totalVol += Volume[i];
			}
			// With no volume in the window the weighted sum is also zero, so this plots that sum
			// instead of dividing by zero.
			if (totalVol <= double.Epsilon)
				Value.Set(totalSum);
			else
				Value.Set(totalSum / totalVol);
		}

		#region Properties
		/// <summary>
		/// Numbers of bars used for calculations.
		/// </summary>
		[Description("Numbers of bars used for calculations.")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// Clamped to at least 1 so the window always holds the current bar.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
