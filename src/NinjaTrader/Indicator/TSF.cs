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
	/// Time Series Forecast: the least-squares line through the last Period values, extended
	/// Forecast bars past the current bar.
	/// </summary>
	[Description("The TSF (Time Series Forecast) calculates probable future values for the price by fitting a linear regression line over a given number of price bars and following that line forward into the future.")]
	public class TSF : Indicator
	{
		#region Variables
		private int forecast = 3;	// Default setting for Forecast
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "TSF"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// x runs 0 (oldest) to n-1 (current bar), so the forecast sits at x = n-1+Forecast.
			int n = Math.Min(CurrentBar + 1, Period);
			double slope, intercept;
			NinjaTrader.Indicator.LinReg.Fit(Input, n, out slope, out intercept);
			Value.Set(intercept + slope * (n - 1 + Forecast));
		}

		#region Properties
		[Description("Number of bars to forecast")]
		[Category("Parameters")]
		public int Forecast
		{
			get { return forecast; }
			set { forecast = Math.Max(1, value); }
		}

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
