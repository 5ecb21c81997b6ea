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
	/// The OBV (On Balance Volume) adds the volume of bars that close higher and subtracts the
	/// volume of bars that close lower.
	/// </summary>
	[Description("OBV (On Balance Volume) is a running total of volume. It shows if volume is flowing into or out of a security. When the security closes higher than the previous close, all of the day's volume is considered up-volume. When the security closes lower than the previous close, all of the day's volume is considered down-volume.")]
	public class OBV : Indicator
	{
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "OBV"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The total starts at 0 on the first bar; an unchanged close adds nothing.
			if (CurrentBar == 0)
			{
				Value.Set(0);
				return;
			}

			if (Close[0] > Close[1])
				Value.Set(Value[1] + Volume[0]);
			else if (Close[0] < Close[1])
				Value.Set(Value[1] - Volume[0]);
			else
				Value.Set(Value[1]);
		}
	}
}
