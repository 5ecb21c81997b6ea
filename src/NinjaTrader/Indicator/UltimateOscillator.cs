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
	/// The Ultimate Oscillator (Larry Williams) weighs the ratio of buying pressure to true range
	/// over three periods, 4:2:1 from the fastest to the slowest.
	/// </summary>
	[Description("The Ultimate Oscillator is the weighted sum of three oscillators of different time periods. The typical time periods are 7, 14 and 28. The values of the Ultimate Oscillator range from zero to 100. Values over 70 indicate overbought conditions, and values under 30 indicate oversold conditions.")]
	public class UltimateOscillator : Indicator
	{
		#region Variables
		private int fast = 7;			// Default setting for Fast
		private int intermediate = 14;	// Default setting for Intermediate
		private int slow = 28;			// Default setting for Slow
		private DataSeries buyingPressure;
		private DataSeries trueRange;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "UltimateOscillator"));
			Add(new Line(Color.DarkGray, 30, "Oversold"));
			Add(new Line(Color.DarkGray, 50, "Neutral"));
			Add(new Line(Color.DarkGray, 70, "Overbought"));

			buyingPressure = new DataSeries(this);
			trueRange = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no prior close, so its own low and high bound it.
			double trueLow = CurrentBar == 0 ? Low[0] : Math.Min(Low[0], Close[1]);
			double trueHigh = CurrentBar == 0 ? High[0] : Math.Max(High[0], Close[1]);
			buyingPressure.Set(Close[0] - trueLow);
			trueRange.Set(trueHigh - trueLow);

			double fastAvg = Ratio(Fast);
			double intermediateAvg = Ratio(Intermediate);
			double slowAvg = Ratio(Slow);

			Value.Set(100 * (4 * fastAvg + 2 * intermediateAvg + slowAvg) / 7);
		}

		/// <summary>
		/// Buying pressure over true range, summed over the last period bars; 0 with no range.
		/// </summary>
		private double Ratio(int period)
		{
			double range = SUM(trueRange, period)[0];
			return range == 0 ? 0 : SUM(buyingPressure, period)[0] / range;
		}

		#region Properties
		[Description("Number of bars for the fast average")]
		[Category("Parameters")]
		public int Fast
		{
			get { return fast; }
			set { fast = Math.Max(1, value); }
		}

		[Description("Number of bars for the intermediate average")]
		[Category("Parameters")]
		public int Intermediate
		{
			get { return intermediate; }
			set { intermediate = Math.Max(1, value); }
		}

		[Description("Number of bars for the slow average")]
		[Category("Parameters")]
		public int Slow
		{
			get { return slow; }
			set { slow = Math.Max(1, value); }
		}
		#endregion
	}
}
