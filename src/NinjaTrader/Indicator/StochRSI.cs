#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The StochRSI places the RSI within its own highest and lowest value of the last Period
	/// bars, from 0 to 1.
	/// </summary>
	[Description("The StochRSI is an oscillator similar in computation to the stochastic measure, except instead of price values as input, the StochRSI uses RSI values. The StochRSI computes the current position of the RSI relative to the high and low RSI values over a specified number of days.")]
	public class StochRSI : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "StochRSI"));
			Add(new Line(Color.Red, 0.8, "Overbought"));
			Add(new Line(Color.Blue, 0.5, "Neutral"));
			Add(new Line(Color.Red, 0.2, "Oversold"));
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			RSI rsi = RSI(Input, Period, 1);
			double rsiHigh = MAX(rsi, Period)[0];
			double rsiLow = MIN(rsi, Period)[0];

			// A flat RSI has no range and reads as the middle, 0.5.
			Value.Set(rsiHigh == rsiLow ? 0.5 : (rsi[0] - rsiLow) / (rsiHigh - rsiLow));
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
