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
	/// The ADL (Accumulation/Distribution Line) adds each bar's volume weighted by where the close
	/// lies within the bar, from -1 at the low to +1 at the high.
	/// </summary>
	[Description("The Accumulation/Distribution (AD) study attempts to quantify the amount of volume flowing into or out of an instrument by identifying the position of the close of the period in relation to that period's high/low range.")]
	public class ADL : Indicator
	{
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.DarkCyan, "AD"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// A bar without range adds nothing. Close 13 in 10 to 14 with volume 100 adds 50.
			double range = High[0] - Low[0];
			double flow = range == 0 ? 0 : Volume[0] * ((Close[0] - Low[0]) - (High[0] - Close[0])) / range;
			Value.Set((CurrentBar == 0 ? 0 : Value[1]) + flow);
		}
	}
}
