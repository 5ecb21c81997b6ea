/*
 * Carries one fill's report as an immutable record: the constructor stores each value once into
 * readonly fields, and the properties only return them.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// One fill of an order, as reported with ExecDetails.
	/// </summary>
	[Serializable]
	public class Execution
	{
		private readonly int orderId;
		private readonly int clientId;
		private readonly string executionId;
		/// <summary>
		/// Time is kept as the string it was given; nothing here parses it.
		/// </summary>
		private readonly string time;
		private readonly string accountNumber;
		private readonly string exchange;
		private readonly ExecutionSide side;
		private readonly int shares;
		/// <summary>
		/// Price is decimal, so the fill price keeps its exact decimal digits rather than a binary
		/// double approximation.
		/// </summary>
		private readonly decimal price;
		private readonly int permId;
		private readonly int liquidation;

		/// <summary>
		/// No argument is checked, so nulls and negative numbers are stored as they come.
		/// </summary>
		public Execution(int orderId, int clientId, string executionId, string time, string accountNumber, string exchange,
			ExecutionSide side, int shares, decimal price, int permId, int liquidation)
		{
			this.orderId = orderId;
			this.clientId = clientId;
			this.executionId = executionId;
			this.time = time;
			this.accountNumber = accountNumber;
			this.exchange = exchange;
			this.side = side;
			this.shares = shares;
			this.price = price;
			this.permId = permId;
			this.liquidation = liquidation;
		}

		public int OrderId
		{
			get { return orderId; }
		}

		public int ClientId
		{
			get { return clientId; }
		}

		public string ExecutionId
		{
			get { return executionId; }
		}

		public string Time
		{
			get { return time; }
		}

		public string AccountNumber
		{
			get { return accountNumber; }
		}

		public string Exchange
		{
			get { return exchange; }
		}

		public ExecutionSide Side
		{
			get { return side; }
		}

		public int Shares
		{
			get { return shares; }
		}

		public decimal Price
		{
			get { return price; }
		}

		public int PermId
		{
			get { return permId; }
		}

		public int Liquidation
		{
			get { return liquidation; }
		}
	}
}
