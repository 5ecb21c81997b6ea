// Stand-in for TradeExecution.Client, the trading platform's order interface (outside code that
// can't be had here). It keeps the platform's order book in this process: every Client talks to
// the same book, as every client of the platform talks to the same platform. Orders get ids,
// statuses ("Working", "Filled", "Cancelled"), fills and signed positions per account and symbol;
// a fill of an order with an OCO id cancels the other working orders of that OCO id. Market orders
// fill at the last price known for the symbol, limit and stop orders when that price crosses them.
// The prices come from whoever feeds the platform, through Client.SetLastPrice.
using System;
using System.Collections.Generic;

namespace TradeExecution
{
	public class Client
	{
		private class BookOrder
		{
			internal string Id;
			internal string Account;
			internal string Symbol;
			internal bool Buy;
			internal int Qty;
			internal string Type;
			internal double Limit;
			internal double Stop;
			internal string Oco;
			internal string Status;
			internal int Filled;
			internal double AvgFillPrice;
		}

		private static readonly object book = new object();
		private static readonly List<BookOrder> orders = new List<BookOrder>();
		private static readonly Dictionary<string, BookOrder> byId = new Dictionary<string, BookOrder>();
		private static readonly Dictionary<string, double> lastPrices = new Dictionary<string, double>();
		private static readonly Dictionary<string, int> positions = new Dictionary<string, int>();
		private static int nextId = 1;

		/// <summary>
		/// The last traded price of a symbol; working orders of that symbol that it crosses fill at it.
		/// </summary>
		public static void SetLastPrice(string symbol, double price)
		{
			lock (book)
			{
				lastPrices[symbol] = price;
				foreach (BookOrder o in orders.ToArray())
				{
					if (o.Symbol == symbol)
						TryFill(o);
				}
			}
		}

		/// <summary>
		/// 0 when the platform answers; it always does, being in this process.
		/// </summary>
		public int Connected(int showMessage)
		{
			return 0;
		}

		public string NewOrderId()
		{
			lock (book)
			{
				return (nextId++).ToString();
			}
		}

		/// <summary>
		/// PLACE, CHANGE or CANCEL an order. 0 when the command is taken, -1 when it is refused.
		/// </summary>
		public int Command(string command, string account, string instrument, string action, int quantity, string orderType,
			double limitPrice, double stopPrice, string timeInForce, string oco, string orderId, string strategy, string strategyId)
		{
			lock (book)
			{
				if (command == "PLACE")
				{
					if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(instrument) || string.IsNullOrEmpty(orderId) || byId.ContainsKey(orderId))
						return -1;
					if ((action != "BUY" && action != "SELL") || quantity <= 0)
						return -1;
					if ((orderType != "MARKET" && orderType != "LIMIT" && orderType != "STOP")
						|| (orderType == "LIMIT" && limitPrice <= 0) || (orderType == "STOP" && stopPrice <= 0))
						return -1;
					BookOrder o = new BookOrder();
					o.Id = orderId;
					o.Account = account;
					o.Symbol = instrument;
					o.Buy = action == "BUY";
					o.Qty = quantity;
					o.Type = orderType;
					o.Limit = limitPrice;
					o.Stop = stopPrice;
					o.Oco = oco == null ? "" : oco;
					o.Status = "Working";
					orders.Add(o);
					byId.Add(orderId, o);
					TryFill(o);
					return 0;
				}
				BookOrder working;
				if (orderId == null || !byId.TryGetValue(orderId, out working) || working.Status != "Working")
					return -1;
				if (command == "CHANGE")
				{
					if (quantity > 0)
						working.Qty = quantity;
					if (limitPrice > 0)
						working.Limit = limitPrice;
					if (stopPrice > 0)
						working.Stop = stopPrice;
					TryFill(working);
					return 0;
				}
				if (command == "CANCEL")
				{
					working.Status = "Cancelled";
					return 0;
				}
				return -1;
			}
		}

		/// <summary>
		/// "" for an unknown id.
		/// </summary>
		public string OrderStatus(string orderId)
		{
			lock (book)
			{
				BookOrder o;
				return byId.TryGetValue(orderId, out o) ? o.Status : "";
			}
		}

		/// <summary>
		/// Filled quantity, -1 for an unknown id.
		/// </summary>
		public int Filled(string orderId)
		{
			lock (book)
			{
				BookOrder o;
				return byId.TryGetValue(orderId, out o) ? o.Filled : -1;
			}
		}

		public double AvgFillPrice(string orderId)
		{
			lock (book)
			{
				BookOrder o;
				return byId.TryGetValue(orderId, out o) ? o.AvgFillPrice : 0;
			}
		}

		/// <summary>
		/// Signed position: long positive, short negative.
		/// </summary>
		public int MarketPosition(string instrument, string account)
		{
			lock (book)
			{
				int pos;
				positions.TryGetValue(account + "|" + instrument, out pos);
				return pos;
			}
		}

		/// <summary>
		/// The ids of all orders of the account, finished ones included, joined by '|'.
		/// </summary>
		public string Orders(string account)
		{
			lock (book)
			{
				List<string> ids = new List<string>();
				foreach (BookOrder o in orders)
				{
					if (o.Account == account)
						ids.Add(o.Id);
				}
				return string.Join("|", ids.ToArray());
			}
		}

		private static void TryFill(BookOrder o)
		{
			double price;
			if (o.Status != "Working" || !lastPrices.TryGetValue(o.Symbol, out price))
				return;
			bool fill = o.Type == "MARKET"
				|| (o.Type == "LIMIT" && (o.Buy ? price <= o.Limit : price >= o.Limit))
				|| (o.Type == "STOP" && (o.Buy ? price >= o.Stop : price <= o.Stop));
			if (!fill)
				return;
			o.Filled = o.Qty;
			o.AvgFillPrice = price;
			o.Status = "Filled";
			string key = o.Account + "|" + o.Symbol;
			int pos;
			positions.TryGetValue(key, out pos);
			positions[key] = pos + (o.Buy ? o.Qty : -o.Qty);
			if (o.Oco.Length > 0)
			{
				foreach (BookOrder other in orders)
				{
					if (other != o && other.Oco == o.Oco && other.Account == o.Account && other.Status == "Working")
						other.Status = "Cancelled";
				}
			}
		}
	}
}
