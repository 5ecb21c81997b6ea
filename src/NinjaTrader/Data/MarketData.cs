using System;

namespace NinjaTrader.Data
{
	/// <summary>
	/// Represents encapsulated abstractions used by the NinjaTrader platform for managing client Market Data events.
	/// </summary>
	public class MarketData
	{
		/// <summary>
		/// Item that when registered, will have its OnMarketData method called in the event the parent MarketData updates
		/// </summary>
		/// <param name="Sender">A reference to the MarketData object that raised the event</param>
		/// <param name="e">Object containing the MarketDataType, the price, the volume</param>		
		public event MarketDataItemEventHandler MarketDataItem;
		
		public NinjaTrader.Cbi.Instrument Instrument;
		
		public MarketDataEventArgs Last
		{
			get{return null;}
		}
		
		/// <summary>
		/// Calls every subscribed handler synchronously in the caller's thread. With no subscribers
		/// it does nothing.
		/// </summary>
		public void emitEvent(MarketDataEventArgs e)
		{
			if (MarketDataItem != null)
				MarketDataItem(this, e);
		}
	}
	/// <summary>
	/// A plain data holder for one update. isSimulated defaults to false.
	/// </summary>
	public class MarketDataEventArgs
	{
		internal bool isSimulated=false;
		public DateTime Time;
		public MarketDataType MarketDataType;
		public double Price;
		public long Volume;
		
		public MarketDataEventArgs(DateTime time, MarketDataType MarketDataType, double price, long volume)
		{
			this.Time = time;
			this.MarketDataType = MarketDataType;
			this.Price = price;
			this.Volume = volume;
		}
	}
}
