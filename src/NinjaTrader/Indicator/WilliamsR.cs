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
	/// Williams %R: where the close lies between the highest high and the lowest low of the last
	/// Period bars, from -100 (at the low) to 0 (at the high).
	/// </summary>
	[Description("The Williams %R is a momentum indicator that is designed to identify overbought and oversold areas in a nonbounded oscillator.")]
	public class WilliamsR : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "Williams %R"));
			Add(new Line(Color.DarkGray, -25, "Upper"));
			Add(new Line(Color.DarkGray, -75, "Lower"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double highest = MAX(High, Period)[0];
			double lowest = MIN(Low, Period)[0];

			// A bar range of zero reads as the middle, -50.
			Value.Set(highest == lowest ? -50 : -100 * (highest - Close[0]) / (highest - lowest));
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
