namespace NinjaTrader.Cbi
{
	/// <summary>
	/// The order and position types of the platform's trading interface (Order, Account, Position,
	/// the status event args, StrategyBase), with the values they use.
	/// </summary>
	public enum OrderAction
	{
		Buy,
		BuyToCover,
		Sell,
		SellShort
	}

	public enum OrderType
	{
		Unknown,
		Market,
		Limit,
		Stop,
		StopLimit
	}

	public enum OrderState
	{
		Unknown,
		Initialized,
		PendingSubmit,
		Accepted,
		Working,
		PartFilled,
		PendingChange,
		PendingCancel,
		Filled,
		Cancelled,
		Rejected
	}

	public enum TimeInForce
	{
		Gtc
	}

	public enum MarketPosition
	{
		Flat,
		Long
	}

	public enum PerformanceUnit
	{
	}

	public interface IOrder
	{
	}

	public interface IPosition
	{
	}

	public interface IExecution
	{
	}

	public enum QuantityType
	{
		DefaultQuantity
	}

	public enum EntryHandling
	{
	}

	public enum StopTargetHandling
	{
	}

	public enum CalculationMode
	{
	}
}
