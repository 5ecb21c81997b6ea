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
	/// Buy/sell pressure of the current bar: the share in percent of the traded volume that was
	/// bought at or above the ask and sold at or below the bid, from the market data handed in.
	/// </summary>
	[Description("Indicates the current buying or selling pressure as a percentage. This is a tick by tick indicator.")]
	public class BuySellPressure : Indicator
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
			Add(new Plot(Color.DarkGreen, "BuyPressure"));
			Add(new Plot(Color.Red, "SellPressure"));
			Add(new Line(Color.DarkGray, 75, "Upper"));
			Add(new Line(Color.DarkGray, 25, "Lower"));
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
			if (CurrentBar != activeBar)
			{
				buys = 0;
				sells = 0;
				activeBar = CurrentBar;
			}

			// Before any counted trade both sides read 50. Buys 300 and sells 100 give 75 and 25.
			double total = buys + sells;
			BuyPressure.Set(total == 0 ? 50 : 100 * buys / total);
			SellPressure.Set(total == 0 ? 50 : 100 * sells / total);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BuyPressure
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries SellPressure
		{
			get { return Values[1]; }
		}
		#endregion
	}
}
