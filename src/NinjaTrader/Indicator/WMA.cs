/*
 * Computes a linearly weighted average of the input, the newest bar weighted Period and each older
 * bar one less. Until Period bars exist, the window shrinks to the bars available.
 */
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
	/// Weighted moving average of the input series.
	/// </summary>
	[Description("The WMA (Weighted Moving Average) is a Moving Average indicator that shows the average value of a security's price over a period of time with special emphasis on the more recent portions of the time period under analysis as opposed to the earlier.")]
	public class WMA : Indicator
	{
		private int period = 14;

		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, this.Name));
			Overlay = true;
			PriceTypeSupported = true;
		}

		protected override void OnBarUpdate()
        {
			// The first bar has no history, so it plots its own input.
			if(CurrentBar==0)
			{
				Value.Set(Input[0]);
				return;
			}

			// The window is maxShows + 1 bars, e.g. CurrentBar 1 with Period 14 gives weights 2
			// and 1.
			int maxShows = Math.Min(this.Period - 1, CurrentBar);

			double dWeightedSum = 0; int dSumWeight = 0;
			for(int barCounter=maxShows; barCounter >= 0; barCounter--)
			{
				// Example, Period 3: Input[0]×3 + Input[1]×2 + Input[2]×1, divided by 6.
				dWeightedSum += (barCounter+1) * Input[maxShows-barCounter];
				dSumWeight	 += (barCounter+1);
			}

			Value.Set(dWeightedSum/dSumWeight);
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
