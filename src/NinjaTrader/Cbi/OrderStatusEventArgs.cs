/*
 * Carries an order's status as a set of mutable properties: prices, quantities, fill progress,
 * state and timestamp. Each instance also gets its own generated identifier. The public
 * constructor copies the supplied prices, quantities, state, order id and time into fields.
 * TerminatedState classifies the current state as finished or still live.
 */
using System;

namespace NinjaTrader.Cbi
{
	public class OrderStatusEventArgs
	{
		private double avgFillPrice = 0d;
		private int filled = 0;
		/// <summary>
		/// Each instance gets a fresh 32-hex-digit identifier without hyphens, because the GUID is
		/// formatted with "N".
		/// </summary>
		private string id = Guid.NewGuid().ToString("N");
		private double limitPrice = 0d;
		private string orderId = "";
		internal string nativeErrorText = string.Empty;
		private OrderState orderState = OrderState.Unknown;
		private int quantity = 0;
		private double stopPrice = 0d;
		/// <summary>
		/// Defaults to the local time at construction; the public constructor overwrites it with
		/// the supplied time.
		/// </summary>
		private DateTime time = DateTime.Now;

		internal OrderStatusEventArgs()
		{
		}

		public OrderStatusEventArgs(Order order, ErrorCode errorCode, string nativeError, string orderId, double limitPrice, double stopPrice, int quantity, double avgFillPrice, int filled, OrderState orderState, DateTime time)
		{
			this.avgFillPrice = avgFillPrice;
			this.filled = filled;
			this.limitPrice = limitPrice;
			this.orderId = orderId;
			this.orderState = orderState;
			this.quantity = quantity;
			this.stopPrice = stopPrice;
			this.time = time;
		}

		public override string ToString()
		{
			return "";
		}

		public double AvgFillPrice
		{
			get { return avgFillPrice; }
			set { avgFillPrice = value; }
		}

		public int Filled
		{
			get { return filled; }
			set { filled = value; }
		}

		public string Id
		{
			get { return id; }
		}

		public double LimitPrice
		{
			get { return limitPrice; }
			set { limitPrice = value; }
		}

		public string OrderId
		{
			get { return orderId; }
			set { orderId = value; }
		}

		public OrderState OrderState
		{
			get { return orderState; }
			set { orderState = value; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { quantity = value; }
		}

		public double StopPrice
		{
			get { return stopPrice; }
			set { stopPrice = value; }
		}

		public bool TerminatedState
		{
			get
			{
				// True for any state other than the seven listed working and pending states, so
				// the default Unknown state also counts as terminated.
				return OrderState != OrderState.Accepted
					&& OrderState != OrderState.Initialized
					&& OrderState != OrderState.PartFilled
					&& OrderState != OrderState.PendingChange
					&& OrderState != OrderState.PendingSubmit
					&& OrderState != OrderState.Working
					&& OrderState != OrderState.PendingCancel;
			}
		}

		public DateTime Time
		{
			get { return time; }
			set { time = value; }
		}

		public IOrder Order
		{
			get { return null; }
		}
	}
}
