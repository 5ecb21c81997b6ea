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
	/// The Fisher Transform (John Ehlers) turns the position of the median price within its range
	/// of the last Period bars into a near-Gaussian oscillator.
	/// </summary>
	[Description("The Fisher Transform has sharp and distinct turning points that occur in a timely fashion. The resulting peak swings are used to identify price reversals.")]
	public class FisherTransform : Indicator
	{
		#region Variables
		private int period = 10;	// Default setting for Period
		private DataSeries normalized;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Bar, "FisherTransform"));
			normalized = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double maxH = MAX(Median, Period)[0];
			double minL = MIN(Median, Period)[0];
			double prevNormalized = CurrentBar == 0 ? 0 : normalized[1];
			double prevFisher = CurrentBar == 0 ? 0 : Value[1];

			// The median's place in the range, moved to -1..1 and smoothed; no range counts as the
			// middle. It is kept inside +-0.999 so the logarithm stays finite.
			double position = maxH == minL ? 0.5 : (Median[0] - minL) / (maxH - minL);
			double v = 0.66 * (position - 0.5) + 0.67 * prevNormalized;
			v = Math.Max(-0.999, Math.Min(0.999, v));
			normalized.Set(v);

			Value.Set(0.5 * Math.Log((1 + v) / (1 - v)) + 0.5 * prevFisher);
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
