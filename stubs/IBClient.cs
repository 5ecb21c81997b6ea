// Stand-in for IBClient of the broker client library (Calrivio.Ats.IBNet), which talks to the
// broker's gateway over a socket (outside code that can't be had here). This one answers in
// process and opens no socket: Connect hands out the next order id (NextValidId), PlaceOrder keeps
// the order and reports it Submitted; market orders fill at once at the last price given for the
// contract, limit and stop orders when a price given through SetLastPrice crosses them. Each fill
// is reported by ExecDetails and a Filled status, and cancels the other working orders of its OCA
// group. As from the gateway, the order events arrive in order on the client's own reader thread,
// after the call that caused them has returned.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Calrivio.Ats.IBNet
{
	public class IBClient : IDisposable
	{
		private class KeptOrder
		{
			internal int Id;
			internal int PermId;
			internal Contract Contract;
			internal Order Order;
			internal bool Triggered;
			internal OrderStatus Status;
		}

		private readonly object sync = new object();
		private readonly List<KeptOrder> orders = new List<KeptOrder>();
		private readonly Dictionary<string, decimal> lastPrices = new Dictionary<string, decimal>();
		private bool throwExceptions;
		private bool connected;
		private int clientId;
		private int nextValidId = 1;
		private int nextPermId = 1;
		private int nextExecId = 1;
		private readonly Queue<Action> events = new Queue<Action>();
		private Thread reader;

		public event EventHandler<TickPriceEventArgs> TickPrice;
		public event EventHandler<TickSizeEventArgs> TickSize;
		public event EventHandler<ErrorEventArgs> Error;
		public event EventHandler<NextValidIdEventArgs> NextValidId;
		public event EventHandler<UpdateMarketDepthEventArgs> UpdateMarketDepth;
		public event EventHandler<RealTimeBarEventArgs> RealTimeBar;
		public event EventHandler<OrderStatusEventArgs> OrderStatus;
		public event EventHandler<ExecDetailsEventArgs> ExecDetails;
		public event EventHandler<ConnectionClosedEventArgs> ConnectionClosed;

		/// <summary>
		/// When set, a failure throws instead of raising Error.
		/// </summary>
		public bool ThrowExceptions
		{
			get { return throwExceptions; }
			set { throwExceptions = value; }
		}

		public bool Connected
		{
			get { return connected; }
		}

		public void Connect(string host, int port, int clientId)
		{
			if (connected)
			{
				Fail("Already connected");
				return;
			}
			this.clientId = clientId;
			connected = true;
			reader = new Thread(ReadEvents);
			reader.IsBackground = true;
			reader.Name = "IBClient reader";
			reader.Start();
			if (NextValidId != null)
				NextValidId(this, new NextValidIdEventArgs(nextValidId));
		}

		public void PlaceOrder(int orderId, Contract contract, Order order)
		{
			if (!connected)
			{
				Fail("Not connected");
				return;
			}
			if (order.OrderType == OrderType.Unknown)
			{
				Fail("Order " + orderId + ": unknown order type");
				return;
			}
			lock (sync)
			{
				KeptOrder o = new KeptOrder();
				o.Id = orderId;
				o.PermId = nextPermId++;
				o.Contract = contract;
				o.Order = order;
				o.Status = Calrivio.Ats.IBNet.OrderStatus.Submitted;
				orders.Add(o);
				nextValidId = Math.Max(nextValidId, orderId + 1);
				RaiseStatus(o, 0, 0m, 0m);
				TryFill(o);
			}
		}

		/// <summary>
		/// The last traded price of a contract; working orders of that contract that it crosses fill at it.
		/// </summary>
		public void SetLastPrice(Contract contract, decimal price)
		{
			lock (sync)
			{
				lastPrices[Key(contract)] = price;
				foreach (KeptOrder o in orders.ToArray())
				{
					if (Key(o.Contract) == Key(contract))
						TryFill(o);
				}
			}
		}

		public void Dispose()
		{
			if (connected)
			{
				connected = false;
				Post(delegate { if (ConnectionClosed != null) ConnectionClosed(this, new ConnectionClosedEventArgs()); });
			}
		}

		private void Post(Action raise)
		{
			lock (events)
			{
				events.Enqueue(raise);
				Monitor.Pulse(events);
			}
		}

		/// <summary>
		/// Raises the queued events one after the other until the connection is closed.
		/// </summary>
		private void ReadEvents()
		{
			while (true)
			{
				Action raise;
				lock (events)
				{
					while (events.Count == 0 && connected)
						Monitor.Wait(events);
					if (events.Count == 0)
						return;
					raise = events.Dequeue();
				}
				try
				{
					raise();
				}
				catch (Exception ex)
				{
					if (Error != null)
						Error(this, new ErrorEventArgs(ex.Message));
				}
			}
		}

		private static string Key(Contract contract)
		{
			return contract.Symbol + " " + contract.Expiry;
		}

		private void Fail(string msg)
		{
			if (throwExceptions)
				throw new InvalidOperationException(msg);
			if (Error != null)
				Error(this, new ErrorEventArgs(msg));
		}

		private void TryFill(KeptOrder o)
		{
			decimal price;
			if (o.Status != Calrivio.Ats.IBNet.OrderStatus.Submitted || !lastPrices.TryGetValue(Key(o.Contract), out price))
				return;
			bool buy = o.Order.Action == ActionSide.Buy;
			OrderType t = o.Order.OrderType;
			if (t == OrderType.Stop || t == OrderType.StopLimit)
			{
				if (buy ? price >= o.Order.AuxPrice : price <= o.Order.AuxPrice)
					o.Triggered = true;
				if (!o.Triggered)
					return;
			}
			if (t == OrderType.Limit || t == OrderType.StopLimit)
			{
				if (!(buy ? price <= o.Order.LimitPrice : price >= o.Order.LimitPrice))
					return;
			}
			o.Status = Calrivio.Ats.IBNet.OrderStatus.Filled;
			Execution execution = new Execution(o.Id, clientId, string.Format("{0:D8}.01", nextExecId++), DateTime.Now.ToString("yyyyMMdd  HH:mm:ss"),
				"", "", buy ? ExecutionSide.Bought : ExecutionSide.Sold, o.Order.TotalQuantity, price, o.PermId, 0);
			Post(delegate { if (ExecDetails != null) ExecDetails(this, new ExecDetailsEventArgs(-1, o.Id, o.Contract, execution)); });
			RaiseStatus(o, o.Order.TotalQuantity, price, price);

			string group = o.Order.OcaGroup;
			if (string.IsNullOrEmpty(group))
				return;
			foreach (KeptOrder other in orders)
			{
				if (other != o && other.Order.OcaGroup == group && other.Status == Calrivio.Ats.IBNet.OrderStatus.Submitted)
				{
					other.Status = Calrivio.Ats.IBNet.OrderStatus.Cancelled;
					RaiseStatus(other, 0, 0m, 0m);
				}
			}
		}

		private void RaiseStatus(KeptOrder o, int filled, decimal avgFillPrice, decimal lastFillPrice)
		{
			int remaining = o.Status == Calrivio.Ats.IBNet.OrderStatus.Submitted ? o.Order.TotalQuantity - filled : 0;
			OrderStatusEventArgs args = new OrderStatusEventArgs(o.Id, o.Status, filled, remaining, avgFillPrice, o.PermId, 0, lastFillPrice, clientId, "");
			Post(delegate { if (OrderStatus != null) OrderStatus(this, args); });
		}
	}
}
