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
	/// The CCI (Commodity Channel Index) measures the distance of the typical price from its
	/// average, in units of 0.015 times the mean deviation.
	/// </summary>
	[Description("The Commodity Channel Index (CCI) measures the variation of a security's price from its statistical mean. High values show that prices are unusually high compared to average prices whereas low values indicate that prices are unusually low.")]
	public class CCI : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "CCI"));
			Add(new Line(Color.DarkGray, 200, "Level 2"));
			Add(new Line(Color.DarkGray, 100, "Level 1"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			Add(new Line(Color.DarkGray, -100, "Level -1"));
			Add(new Line(Color.DarkGray, -200, "Level -2"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Early bars use the bars loaded so far.
			int n = Math.Min(CurrentBar + 1, Period);
			double mean = SMA(Typical, Period)[0];
			double meanDeviation = 0;
			for (int idx = n - 1; idx >= 0; idx--)
				meanDeviation += Math.Abs(Typical[idx] - mean);
			meanDeviation /= n;

			// No deviation (for example the first bar) reads as 0.
			Value.Set(meanDeviation == 0 ? 0 : (Typical[0] - mean) / (0.015 * meanDeviation));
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
