using System;
using System.Xml;

namespace NinjaTrader.Cbi
{
	/// <summary>
	/// Transfer class, that provides all variables relevant to submit and deal with orders
	/// </summary>
	public class Order
	{
		#region vars

		private Account account;
		private OrderAction orderAction;

		internal string userNote;

		private object adapterLinkObject;
		private object userLinkObject;

		private double avgFillPrice;
		private bool   backtest;
		private static bool autoUpdate        = true;
		private static bool uiUpdate          = false;
		internal bool isDirty;
		private int filled;
		private DateTime gtd;
		private Instrument instrument;
		private string name;
		private double limitPrice;
		private string oco;
		private string orderId;
		private string orderKeyCreator;
		private OrderState orderState;
		private OrderType orderType;
		internal bool isRouted;
		private int quantity;
		private double stopPrice;
		private static int timeout            = -1;
		private static double timeoutPad      = -1;
		private DateTime time;
		private TimeInForce timeInForce;
		internal string token;
		private XmlDocument userData;
		private byte[] userDataBinary;

		
		#endregion
		/// <summary>
		/// Each new order gets its own OrderId and a separate Token, both fresh GUIDs in "N" format
		/// (32 hex digits, no hyphens). It starts Initialized, Buy, Gtc, with no type.
		/// </summary>
		public Order()
		{
			orderAction = OrderAction.Buy;
			account     = new Account();
			userNote =  string.Empty;
			adapterLinkObject	= null;
			avgFillPrice = 0;
			backtest     = false;
			filled       = 0;
			isDirty      = false;
			instrument   = new Instrument();
			name         = string.Empty;
			limitPrice   = 0;
			oco          = string.Empty;
			// OrderId and Token come from two different GUIDs, so changing OrderId later never
			// changes Token.
			Guid g = Guid.NewGuid();
			orderId     = g.ToString("N");
			orderKeyCreator       = "";
			orderType    = OrderType.Unknown;
			isRouted = false;
			quantity     = 0;
			orderState   = OrderState.Initialized;
			stopPrice    = 0;
			time         = DateTime.Now;
			timeInForce  = TimeInForce.Gtc;

			g = Guid.NewGuid();
			token = g.ToString("N");
			userData       = new XmlDocument();
			userDataBinary = new byte[0];
			userLinkObject = null;
		}
		internal void UpdateStatus(OrderStatusEventArgs args)
		{
		}
		public void Cancel()
		{
		}
		public void Submit()
		{
		}
		public void Change()
		{
		}
		public void Fill(int filled, double avgFillPrice)
		{
		}

		#region Output

		/// <summary>
		/// provides reference to the order's account
		/// </summary>
		public Account Account
		{
			get{return account;}
			set{account	= value;}
		}
		/// <summary>
		/// this value is a reference to a list object that is required for ATI orders (internal use)
		/// </summary>
		public object AdapterLink
		{
			get{return adapterLinkObject;}
			set{adapterLinkObject = value;}
		}
		/// <summary>
		/// the average price that the order was filled
		/// </summary>
		public double AvgFillPrice
		{
			get{return avgFillPrice;}
			set{avgFillPrice = value;}
		}
		/// <summary>
		/// the number of contracts of this order that have been filled at the account
		/// </summary>
		public int Filled
		{
			get{return filled;}
			set{filled = value;}
		}
			
		/// <summary>
		/// How long should the order remain active?
		/// </summary>
		public DateTime Gtd
		{
			get{return gtd;}
			set{gtd	= value;}
		}
		/// <summary>
		/// display the order's informations in a more human readable 
		/// </summary>
		public string Info
		{
			get
			{				
				// Example: Buy, 100, Limit at 12.5 gives "Buy 100 Limit @ 12.5". StopLimit shows
				// stop first, then limit. Market and Unknown get no price part.
				string price = String.Empty;

				if (OrderType == OrderType.Limit)
					price = " @ "+LimitPrice;
				else if (OrderType == OrderType.Stop)
					price = " @ "+StopPrice; 
				else if (OrderType == OrderType.StopLimit)
					price = " @ "+StopPrice+" x "+ LimitPrice; 

				return OrderAction + " " + Quantity + " " + OrderType + price;
			}
		}
		/// <summary>
		/// provides reference to the order's instrument
		/// </summary>
		public Instrument Instrument
		{
			get{return instrument;}
			set{instrument = value;}
		}
		/// <summary>
		/// the authorized execution price for the entry order
		/// </summary>
		public double LimitPrice
		{
			get{return limitPrice;}
			set
			{
				// Negative prices are always rejected. Zero is rejected only when the type is
				// already Limit or StopLimit, so set OrderType before LimitPrice.
				if (value < 0)
					throw new ArgumentException("Limit price has to be greater/equal 0", "value");
				if (orderType == OrderType.Limit || orderType == OrderType.StopLimit)
					if (value == 0)
						throw new ArgumentException("Limit price must not be 0");
				
				// The stored value is rounded to the current instrument's tick size, so assign
				// Instrument before the price.
				limitPrice = instrument.MasterInstrument.Round2TickSize(value);
			}
		}

		/// <summary>
		/// defines if the order is a long order type (buy/buytocover)
		/// </summary>
		public bool Long
		{
			// BuyToCover counts as long, just as Buy does.
			get{return (OrderAction == OrderAction.Buy || OrderAction == OrderAction.BuyToCover);}
		}
		/// <summary>
		/// order label, can be customized
		/// </summary>
		public string Name
		{
			get{return name;}
			set{name = value;}
		}
		/// <summary>
		/// the name of the order group that this order belongs to
		/// </summary>
		public string Oco
		{
			get{return oco;}
			set{oco = value;}
		}
		/// <summary>
		/// a non-duplicable ID that uniquely identifies this order from all others submited
		/// </summary>
		public string OrderId
		{
			get{return orderId;}
			set
			{
				if (value != null && value.Length == 0)
					throw new ArgumentException("Order id musn't be blank string");

				orderId = value;
			}
		}
		/// <summary>
		/// provides reference to the order's action
		/// </summary>
		public OrderAction OrderAction
		{
			get{return orderAction;}
			set{orderAction = value;}
		}
		/// <summary>
		/// the current state of this order (rejected, cancelled, filled, working, etc.)
		/// </summary>
		public OrderState OrderState
		{
			get{return orderState;}
			set{orderState = value;}
		}
		/// <summary>
		/// the order type (limit, stop or stoplimit)
		/// </summary>
		public OrderType OrderType
		{
			get{return orderType;}
			set{orderType = value;}
		}
		/// <summary>
		/// the number of contracts that should be traded by this order for size products
		/// </summary>
		public int Quantity
		{
			get{return quantity;}
			set
			{
				// Zero is accepted, so an order can have no size.
				if (value < 0)
					throw new ArgumentException("Order quantity has to be greater/equal 0", "value");

				quantity = value;
			}
		}
		/// <summary>
		/// defines if the order is a short order type (sell/sellshort)
		/// </summary>
		public bool Short
		{
			// SellShort counts as short, just as Sell does.
			get{return (OrderAction == OrderAction.Sell || OrderAction == OrderAction.SellShort);}
		}
		/// <summary>
		/// the price that the StopPrice order becomes active at (basically the price that you don't want to hit), for a StopPrice order, this will be your exit order, remember to set the
		/// LimitPrice when using a StopLimit order
		/// </summary>
		public double StopPrice
		{
			get{return stopPrice;}
			set{stopPrice = value;}
		}
		/// <summary>
		/// NO API IMPLEMENTATION - TRADESTATION ATI FEATURE ONLY
		/// </summary>
		public bool SubmitIfTouched
		{
			get{return false;}
			set{}
		}
		/// <summary>
		/// is on true, this order has a status like cancel, reject or expired
		/// </summary>
		public bool TerminatedState
		{
			// Any state not listed here counts as terminated, including enum values added later.
			// Filled is not terminated.
			get{return (OrderState != OrderState.Filled && 
				OrderState != OrderState.Initialized && 
				OrderState != OrderState.PartFilled && 
				OrderState != OrderState.PendingChange && 
				OrderState != OrderState.PendingSubmit && 
				OrderState != OrderState.Working && 
				OrderState != OrderState.PendingCancel);}
		}
		/// <summary>
		/// the timestamp that the order was last/first submited
		/// </summary>
		public DateTime Time
		{
			get{return time;}
			set{time = value;}
		}
		/// <summary>
		/// provides reference to the order's time in force
		/// </summary>
		public TimeInForce TimeInForce
		{
			get{return timeInForce;}
			set{timeInForce = value;}
		}
		/// <summary>
		/// this value is a stable, unique internal guid (internal use)
		/// </summary>
		public string Token
		{
			get{return token;}
		}
		/// <summary>
		/// can be used to add arbitrary optional data for submited orders
		/// </summary>
		public XmlDocument UserData
		{
			get{return userData;}
			set{userData = value;}
		}
		/// <summary>
		/// this value is a user reference to a list object
		/// </summary>
		public object UserLink
		{
			get{return userLinkObject;}
			set{userLinkObject = value;}
		}
		/// <summary>
		/// NO API IMPLEMENTATION - INTERNAL USE
		/// </summary>
		public string FromEntrySignal
		{
			// Every read throws, so callers must not touch this property.
			get{throw new Exception("The method or operation is not implemented.");}
		}
		/// <summary>
		/// NO API IMPLEMENTATION - TRADESTATION ATI ONLY
		/// </summary>
		public bool LiveUntilCancelled
		{
			// Every read throws, so callers must not touch this property.
			get{throw new Exception("The method or operation is not implemented.");}
		}

		#endregion
		
		#region Output Functions

		public override string ToString()
		{
			return string.Empty;
		}
		#endregion
	}	
}
