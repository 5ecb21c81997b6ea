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
	/// RIND (Range Indicator) compares the intraday range (high - low) to the inter-day (close - previous close) range.
	/// When the intraday range is greater than the inter-day range, the Range Indicator will be a high value.  This signals
	/// an end to the current trend.  When the Range Indicator is at a low level, a new trend is about to start.
	///
	/// A stochastic calculation scales the range ratio, which is then smoothed with an EMA.
	/// </summary>

	[Description("RIND (Range Indicator) compares the intraday range (high - low) to the inter-day (close - previous close) range. When the intraday range is greater than the inter-day range, the Range Indicator will be a high value. This signals an end to the current trend. When the Range Indicator is at a low level, a new trend is about to start.")]
	public class RIND : Indicator
	{
		private int qPeriod = 3;
		private int smoothPeriod = 10;
		private DataSeries RIND_Value;
		private DataSeries RIND_Value2;

		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "RIND"));

			RIND_Value	= new DataSeries(this);
			RIND_Value2	= new DataSeries(this);

			Overlay				= false;
			PriceTypeSupported	= false;
		}

		protected override void OnBarUpdate()
		{
			// There is no previous close on the first bar, so the smoothing input is seeded with
			// the midpoint 50 and RIND_Value2 is left unset.
			if (CurrentBar == 0)
			{
				RIND_Value.Set(50);
				return;
			}

			// The true range spans the prior close. Example: high 105, low 100 and previous close
			// 101 give 105 - 100 = 5.
			double tRangeMax = Math.Max(High[0], Close[1]);
			double tRangeMin = Math.Min(Low[0], Close[1]);

			double tRange = tRangeMax - tRangeMin;

			// On an up close the range is divided by the gain, so 5 over a 3-point gain gives
			// 1.667. Flat or down closes keep the raw range, which avoids dividing by zero or a
			// negative number.
			if (Close[0] > Close[1])
				RIND_Value2.Set(tRange / (Close[0] - Close[1]));
			else
				RIND_Value2.Set(tRange);

			MIN min = MIN(RIND_Value2, qPeriod);

			MAX max = MAX(RIND_Value2, qPeriod);

			// If the window is flat, max equals min and this gives 100 * 0 = 0 instead of dividing
			// by zero.
			if (max[0] - min[0] > 0)
				RIND_Value.Set(100 * ((RIND_Value2[0] - min[0]) / (max[0] - min[0])));
			else
				RIND_Value.Set(100 * (RIND_Value2[0] - min[0]));

			EMA ema = EMA(RIND_Value, smoothPeriod);
			Value.Set(ema[0]);

		}

		#region Properties
		[Description("Numbers of bars used for the short-term 'q' parameter stochastic range lookback.")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Period q")]
		public int PeriodQ
		{
			get { return qPeriod; }
			set { qPeriod = Math.Max(1, value); }
		}

		[Description("Numbers of bars used for EMA smoothing of the indicator.")]
		[Category("Parameters")]
		public int Smooth
		{
			get { return smoothPeriod; }
			set { smoothPeriod = Math.Max(1, value); }
		}
		#endregion
	}
}
