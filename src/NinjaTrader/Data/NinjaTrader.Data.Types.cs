using System;

namespace NinjaTrader.Data
{
	/// <summary>
	/// A series of values read by bars back from the current bar.
	/// </summary>
	public interface IDataSeries
	{
		int Count { get; }
		double this[int barsAgo] { get; }
	}

	/// <summary>
	/// A series of bar times read by bars back from the current bar.
	/// </summary>
	public interface ITimeSeries
	{
		int Count { get; }
		DateTime this[int barsAgo] { get; }
	}

	/// <summary>
	/// One bar of a Bars collection.
	/// </summary>
	public interface IBar
	{
		double Open { get; }
		double High { get; }
		double Low { get; }
		double Close { get; }
		DateTime Time { get; }
		long Volume { get; }
		bool FirstBarOfSession { get; }
		DailyBar DailyBarInfo { get; }
	}

	/// <summary>
	/// The bar store behind a Bars collection: values by absolute index and BarData slot.
	/// </summary>
	public interface IBarsData
	{
		event BarUpdateEventHandler Update;
		int Count { get; }
		double this[int index, int barData] { get; }
		DateTime GetDateTime(int index);
	}

	public delegate void BarUpdateEventHandler(object sender, BarUpdateEventArgs e);

	public delegate void MarketDataItemEventHandler(object sender, MarketDataEventArgs e);

	/// <summary>
	/// The value slots of a bar; the numbers are BarDataImp's storage slots.
	/// </summary>
	public enum BarData
	{
		Close = 0,
		Open = 1,
		High = 2,
		Low = 3,
		Volume = 7
	}

	public enum PriceType
	{
		Close,
		High,
		Low,
		Median,
		Open,
		Typical
	}

	public enum PeriodType
	{
		Tick,
		Volume,
		Range,
		Second,
		Minute,
		Day,
		Week,
		Month,
		Renko
	}

	public enum MarketDataType
	{
		Last,
		Ask,
		Bid
	}

	public enum MaximumBarsLookBack
	{
		Infinite
	}
}
