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
	/// Linear regression: the value at the current bar of the least-squares line through the last
	/// Period values.
	/// </summary>
	[Description("The Linear Regression is an indicator that 'predicts' the value of a security's price.")]
	public class LinReg : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "LinReg"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// x runs 0 (oldest) to n-1 (current bar); early bars fit the bars loaded so far.
			// Inputs 1, 2, 4 fit slope 1.5 and intercept 0.83, so the value is 3.83.
			int n = Math.Min(CurrentBar + 1, Period);
			double slope, intercept;
			Fit(Input, n, out slope, out intercept);
			Value.Set(intercept + slope * (n - 1));
		}

		/// <summary>
		/// The least-squares line through the last n values of input, with x running 0 (oldest) to
		/// n-1 (current bar). TSF and RegressionChannel fit the same line.
		/// </summary>
		internal static void Fit(IDataSeries input, int n, out double slope, out double intercept)
		{
			double sumX = 0, sumY = 0, sumXY = 0, sumX2 = 0;
			for (int idx = 0; idx < n; idx++)
			{
				double x = n - 1 - idx;
				sumX += x;
				sumY += input[idx];
				sumXY += x * input[idx];
				sumX2 += x * x;
			}
			double divisor = n * sumX2 - sumX * sumX;
			slope = divisor == 0 ? 0 : (n * sumXY - sumX * sumY) / divisor;
			intercept = (sumY - slope * sumX) / n;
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
