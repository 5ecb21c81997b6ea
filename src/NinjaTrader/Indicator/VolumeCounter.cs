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
	/// Adds up the volume of the trades handed in by the market data during the current bar. On a
	/// volume chart it counts down the volume left until the bar is complete.
	/// </summary>
	[Description("Displays the volume of a bar.")]
	public class VolumeCounter : Indicator
	{
		#region Variables
		private double volume = 0;
		private int activeBar = -1;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, PlotStyle.Bar, "Volume"));
			CalculateOnBarClose = false;
		}

		/// <summary>
		/// Called on each trade and bid/ask change; only trades are counted.
		/// </summary>
		protected override void OnMarketData(MarketDataEventArgs e)
		{
			if (e.MarketDataType == MarketDataType.Last)
				volume += e.Volume;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			if (CurrentBar != activeBar)
			{
				volume = 0;
				activeBar = CurrentBar;
			}

			if (Bars != null && Bars.Period != null && Bars.Period.Id == PeriodType.Volume)
				Value.Set(Bars.Period.Value - volume);
			else
				Value.Set(volume);
		}
	}
}
