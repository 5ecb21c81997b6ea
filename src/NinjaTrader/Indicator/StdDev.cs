#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D; 
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Standard Deviation is a statistical measure of volatility. Standard Deviation is typically used as a component of other indicators, rather than as a stand-alone indicator. For example, Bollinger Bands are calculated by adding a security's Standard Deviation to a moving average.
	/// </summary>
	[Description("Standard Deviation is a statistical measure of volatility. Standard Deviation is typically used as a component of other indicators, rather than as a stand-alone indicator. For example, Bollinger Bands are calculated by adding a security's Standard Deviation to a moving average.")]
	public class StdDev : Indicator
	{
		#region Variables

		// Wizard generated variables
		private int period = 14; // Default setting for Period

		#endregion

		#region Initialize

		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "StdDev"));
			PriceTypeSupported	= true;
		}
		#endregion

		#region OnBarUpdate

		/// <summary>
		/// Calculates the indicator value(s) at the current index.
		/// </summary>
		protected override void OnBarUpdate()
		{			
			// A single bar has no spread, so the first value is 0.
			if (CurrentBar == 0)
			{
				Value.Set(0.0);
				return;
			}
			
			double sum = 0;			
			// len indexes the oldest bar of the window, so len+1 values are summed, matching the
			// divisor min(CurrentBar+1, Period).
			int len = Math.Min(CurrentBar, Period - 1);
			for (int idx = len; idx >= 0; idx--)
				sum += Input[idx];			
			
			double avg = sum / (Math.Min(CurrentBar + 1, Period));

			sum = 0;			
			len = Math.Min(CurrentBar, Period - 1);
			for (int idx = len; idx >= 0; idx--)
				sum += (Input[idx] - avg)*(Input[idx] - avg);	
			

			// Divides by the count, not count minus one. Values 1, 2, 3 give avg 2, squared sum 2,
			// and sqrt(2/3) ≈ 0.816.
			Value.Set(Math.Sqrt(sum / (Math.Min(CurrentBar + 1, Period))));
		}
		#endregion

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get
			{
				return period;
			}
			set
			{
				period = Math.Max(1, value);
			}
		}
		#endregion
	}
}
