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
	/// Buy/sell volume of the current bar, from the trades the market data hands in: a trade at or
	/// above the ask counts as bought, one at or below the bid as sold. Buys plots the two
	/// together, Sells the sold part.
	/// </summary>
	[Description("A real-time indicator only. Plots a histogram splitting volume between trades at the ask or higher and trades at the bid and lower.")]
	public class BuySellVolume : Indicator
	{
		#region Variables
		private double buys = 0;
		private double sells = 0;
		private double askPrice = 0;
		private double bidPrice = 0;
		private int activeBar = -1;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Green, 6), PlotStyle.Bar, "Buys"));
			Add(new Plot(new Pen(Color.Red, 6), PlotStyle.Bar, "Sells"));
			CalculateOnBarClose = false;
		}

		/// <summary>
		/// Called on each trade and bid/ask change.
		/// </summary>
		protected override void OnMarketData(MarketDataEventArgs e)
		{
			if (e.MarketDataType == MarketDataType.Ask)
				askPrice = e.Price;
			else if (e.MarketDataType == MarketDataType.Bid)
				bidPrice = e.Price;
			else if (e.MarketDataType == MarketDataType.Last)
			{
				// Trades between bid and ask are not counted; no quote yet counts as 0.
				if (askPrice > 0 && e.Price >= askPrice)
					buys += e.Volume;
				else if (bidPrice > 0 && e.Price <= bidPrice)
					sells += e.Volume;
			}
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// A new bar starts its own count; trades handed in from here on belong to it.
			if (CurrentBar != activeBar)
			{
				buys = 0;
				sells = 0;
				activeBar = CurrentBar;
			}

			Buys.Set(buys + sells);
			Sells.Set(sells);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Buys
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Sells
		{
			get { return Values[1]; }
		}
		#endregion
	}
}
