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
	/// Counts the trades handed in by the market data during the current bar. On a tick chart it
	/// counts down the trades left until the bar is complete.
	/// </summary>
	[Description("Displays the tick count of a bar.")]
	public class TickCounter : Indicator
	{
		#region Variables
		private int ticks = 0;
		private int activeBar = -1;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, PlotStyle.Bar, "Ticks"));
			CalculateOnBarClose = false;
		}

		/// <summary>
		/// Called on each trade and bid/ask change; only trades are counted.
		/// </summary>
		protected override void OnMarketData(MarketDataEventArgs e)
		{
			if (e.MarketDataType == MarketDataType.Last)
				ticks++;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			if (CurrentBar != activeBar)
			{
				ticks = 0;
				activeBar = CurrentBar;
			}

			// A 100 tick chart after 30 trades shows 70.
			if (Bars != null && Bars.Period != null && Bars.Period.Id == PeriodType.Tick)
				Value.Set(Bars.Period.Value - ticks);
			else
				Value.Set(ticks);
		}
	}
}
