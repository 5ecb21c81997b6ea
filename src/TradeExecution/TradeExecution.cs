/*
 * Manages one bracketed trade for one symbol and account through a static broker client shared by
 * all instances: an entry order plus three stop slots and three limit-target slots, each tracked
 * by an OrderInfo. A caller first calls PrepareEntry, then records the entry with EntryMarket,
 * EntryLimit or EntryStop and the exits with SetStopLoss and SetProfitTarget; ExecuteOrder then
 * sends them. UpdatePositionStatus runs on the optional timer and from many public calls. It polls
 * each order's status and fill, sums the stop and target fills as covered quantity, notifies
 * TradeStatusChanged, and resizes stops and targets when the entry fill changes. Orders are named
 * by a structured id string, which LoadExistingOrders and FlatSymbol match and parse to adopt or
 * cancel orders already at the broker.
 */
#region Using declarations

using System;
using System.Windows.Forms;
using System.Threading;

#endregion

namespace TradeExecution
{
	public class TradeExecution
	{
		#region customized interfaces

		#region internal classes
		/// <summary>
		/// Local record of one broker order slot: its id, the common id and direction parsed from
		/// that id, the last quantity and price accepted, the polled fill and status, and whether
		/// it has reached a final state.
		/// </summary>
		public class OrderInfo
		{
			private TradeExecution owner;
			
			internal string displayName;// OrderInfo id
			private string orderId;// order id
			private string commonId;// common id
			private int direction;// direction
			internal int lastQty;// qty
			internal double lastPrice;// price

			internal int filledQty;
			private bool settled;
			internal string status;//order status;
			public string OCO;

			/// <summary>
			/// Clearing this also clears the owner's allOrdersSettled, which drops the timer to 200
			/// ms on its next adjustment; setting it true does not restore that flag, which only
			/// UpdatePositionStatus recomputes.
			/// </summary>
			internal bool IsSettled
			{
				get { return settled; }
				set 
				{ 
					settled = value;
					if (settled == false)
					{
						owner.allOrdersSettled = false;
					}
				}
			}
		   

			/// <summary>
			/// Reset leaves the slot without an id and settled, so a new slot is not polled or
			/// cancelled until an id is assigned.
			/// </summary>
			internal OrderInfo(TradeExecution execution,string name)
			{
				displayName = name;
				owner = execution;
				Reset();
			}

			internal int Direction
			{
				get
				{
					return direction;
				}
				set
				{
					direction = value;
				}
			}

			internal string CommonId
			{
				get
				{
					return commonId;
				}
				set
				{
					commonId = value;
				}
			}

			internal string OrderId
			{
				get
				{ return orderId; }
					
				set
				{ 
					// An id from makeOrderStr splits on underscores into five fields; for example
					// A_STOP0_ES_123_1 gives common id 123 and direction 1. A shorter id or a
					// non-numeric fifth field is logged, and fields not yet parsed keep their old
					// values; an underscore inside the prefix or the symbol shifts the fields.
					orderId = value; 
					if (orderId != null)
					{
						try
						{
							commonId = orderId.Split('_')[3];
							direction = Int16.Parse(orderId.Split('_')[4]);
						}
						catch (Exception)
						{
							owner.debug("failed when try to parse a order. order={0}",value);
						}
					}
					// Any new id, null included, marks the slot unsettled; this writes the field
					// directly, so allOrdersSettled is left untouched.
					settled = false;  
				}
			}



			internal void Reset()
			{
				// OrderId is cleared first because its setter marks the slot unsettled; IsSettled
				// is set true afterwards so the empty slot ends settled.
				OrderId = null;
				lastQty = 0;
				// NaN never equals a price, so the next placement check always sees a price
				// change.
				lastPrice = Double.NaN;
				filledQty = 0;
				IsSettled = true;
				status = "Unknown";
				OCO = null;
			}

			/// <summary>
			/// Polls the broker only for an unsettled slot that has an id; the fill is clamped at
			/// zero because Filled can return -1. Once the status is Filled, Rejected or Cancelled,
			/// the slot is settled and is no longer polled.
			/// </summary>
			internal void RefreshStatus()
			{
				if (!IsSettled) {
					// check state
					if( OrderId != null )
					{
						string olds = status;
						int oldf = filledQty;
						status = client.OrderStatus(OrderId);
						filledQty = Math.Max(0, client.Filled(OrderId));
						if (status != olds || oldf != filledQty)
						{
							owner.debug("Order {0} Status:{1} Filled:{2} (old filled: {3})",displayName,status,filledQty,oldf);
						}
						if (status == "Filled" || status == "Rejected" || status == "Cancelled")
						{
							IsSettled = true;
							owner.debug("Order {0} Status FINAL STATE Status:{1} Filled:{2}",displayName,status,filledQty);
						}
					}
				}
			}

			/// <summary>
			/// Cancel an existing working order
			/// </summary>
			internal void CancelIfOpen(bool refresh = true)
			{
				// Only an unsettled slot with an id is cancelled; the slot keeps its id and learns
				// of the cancel from a later poll.
				if (!IsSettled)
				{
					if (OrderId != null)
					{
						owner.CancelOrder(OrderId, refresh);
					}
				}
			}
		}

		#endregion
		/// <summary>
		/// Sizes the stop and target arrays; ProcessPendingChanges addresses slots 0 to 2 directly.
		/// </summary>
		private const int MAX_PROFILE_TARGETS = 3;
		public delegate void TradeStatusChangedEventHandler(TradeExecution sender, string orderStatus, int direction, int filled, int covered);

		/// <summary>
		/// Public delegate field called from NotifyOrderUpdate with the entry status, entry
		/// direction, entry fill and covered quantity whenever one of those changes.
		/// </summary>
		public TradeStatusChangedEventHandler TradeStatusChanged;

		#endregion

		#region Private variables

		/// <summary>
		/// One stop price shared by all three stop slots; its default of 0 keeps stops from being
		/// placed until SetStopLoss sets a price.
		/// </summary>
		private double newStopLossPrice;
		/// <summary>
		/// Target quantities and prices for the three slots; ProcessPendingChanges also uses the
		/// quantities to split the filled entry among the stops.
		/// </summary>
		private int newProfitTargetQty;
		private double newProfitTargetPrice;

		private int newProfitTarget2Qty;
		private double newProfitTarget2Price;

		private int newProfitTarget3Qty;
		private double newProfitTarget3Price;

		/// <summary>
		/// Entry settings recorded by EntryMarket, EntryLimit or EntryStop and sent by
		/// ExecuteOrder. A direction of 1 makes the entry a BUY and its stops and targets SELL
		/// orders; any other value does the reverse.
		/// </summary>
		private OrderKind placeEntryOrderType;
		private double placeEntryPrice;
		private int PrevOrderDirection;
		private int PrevOrderQty;

		private int InnerTimer;

		/// <summary>
		/// Values last reported through TradeStatusChanged, which NotifyOrderUpdate compares
		/// against to skip repeat notifications.
		/// </summary>
		private string LastEntryOrderStatus;
		private int LastEntryOrderFilled;
		private int LastEntryOrderCovered;

		/// <summary>
		/// Entry settings as of the last ExecuteOrder, used to detect that a working entry has to
		/// be changed.
		/// </summary>
		private int PrevEntryOrderQty;
		private int PrevEntryOrderDirection;
		private OrderKind PrevEntryOrderType;
		private double PrevEntryOrderLimitPrice;

		private string account;
		private string symbol;

		internal string entryNote;
		/// <summary>
		/// The constructor creates every slot; this class afterwards only resets slots and never
		/// replaces them.
		/// </summary>
		public OrderInfo entryOrderInfo = null;
		internal OrderInfo[] stopOrders = new OrderInfo[MAX_PROFILE_TARGETS];
		internal OrderInfo[] targetOrders = new OrderInfo[MAX_PROFILE_TARGETS];

		/// <summary>
		/// Common id shared by the entry, stop and target ids and by the OCO ids of one trade;
		/// PrepareEntry takes it from client.NewOrderId, and LoadExistingOrders takes it from the
		/// orders it finds.
		/// </summary>
		private string currentCommonId = null;
		/// <summary>
		/// Set by PrepareEntry and cleared only when ExecuteOrder's PLACE returns 0, so a failed
		/// entry is sent again on the next ExecuteOrder.
		/// </summary>
		internal bool entryPending;
		/// <summary>
		/// Set when stops or targets need sending; cleared when all three stop sends return 0.
		/// </summary>
		internal bool ordersDirty;
		/// <summary>
		/// Sum of the fills of all stops and targets, recomputed on each connected poll; the open
		/// position is the entry fill minus this value.
		/// </summary>
		internal int totalCovered;
		internal int reservedQty;

		private Final.Logger Log;

		/// <summary>
		/// Passed in the same argument of every PLACE command, entries and flattening orders
		/// included; it can be set through StopAndTargetOrderType.
		/// </summary>
		private string stopAndTargetOrderType = "Gtc";

		#endregion

		// list of param for dditional information append to common id
		
		/// <summary>
		/// common dditional information appended to common id
		/// </summary>
		public string AdditionaInfo
		{
			get { return additionaInfo; }
			set { 
				// The trimmed value prefixes every order id built by makeOrderStr. The untrimmed
				// value, followed by a space when it is not empty, prefixes every log line.
				additionaInfo = value.Trim();
				additionaInfl = value;
				if (additionaInfl.Length > 0)
				{
					additionaInfl += " ";
				}
			}
		}
		
		/// <summary>
		/// Recomputed by each connected poll as whether every slot is settled, and cleared at once
		/// when any slot is marked unsettled through IsSettled.
		/// </summary>
		private bool allOrdersSettled = true;
		private string additionaInfo = "";
		private string additionaInfl = "";

		#region Logger
		
		/// <summary>
		/// Messages pass through string.Format, so a literal brace in msg or in the prefix has to
		/// be doubled.
		/// </summary>
		public void log(string msg, params object[] args)
		{
			Log.LogMessage("INFO", string.Format(additionaInfl + msg,args));
		}
		public void debug(string msg, params object[] args)
		{
			Log.LogMessage("VER", string.Format(additionaInfl + msg,args));
		}

		#endregion

		#region public vars

		public string Account
		{
			get { return account; }
			set { account = value; }
		}
		public string Symbol
		{
			get { return symbol; }
			set { symbol = value; }
		}

		public bool UseTimer;//if is true in consructor, means timer belongs to TradeExecution
		#endregion

		private System.Windows.Forms.Timer runTimer;

		/// <summary>
		/// Argument to client.Connected in checkConnection; it is set to 0 after a failed check and
		/// back to 1 after a successful one.
		/// </summary>
		private int LocalAccount = 1;//insurance



		#region Implementation

		/// <summary>
		/// Init the trade excution
		/// </summary>
		public TradeExecution(Final.Logger logger,string additionaInfo,bool useTimer)
		{
			UseTimer = useTimer;
			// The field is set directly, so order ids get this prefix but log lines get none until
			// AdditionaInfo is assigned.
			this.additionaInfo = additionaInfo;
			entryOrderInfo = new OrderInfo(this,"Entry");
			for (int i = 0; i < MAX_PROFILE_TARGETS; i ++) 
			{
				stopOrders[i] = new OrderInfo(this,"Stop"+i);
				targetOrders[i] = new OrderInfo(this,"Target"+i);
			}
			Log = logger;
			// InitConnection runs before the timer starts, so the shared client exists by the
			// first tick.
			InitConnection();
				
			if( UseTimer )
			{
				// A Windows Forms timer raises Tick on the UI thread's message loop, so ticks do
				// not overlap one another; the 1000 ms start value is replaced after the first
				// tick.
				runTimer = new System.Windows.Forms.Timer();
				runTimer.Tick+=new EventHandler(OnTimerTick);
				runTimer.Interval=1000;
				runTimer.Enabled=true;
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			UpdatePositionStatus();
			AdjustTimerInterval();
		}

		public void Stop()
		{
			// Has no effect when the instance was built without its own timer.
			if( UseTimer )
			{
				runTimer.Stop();
				runTimer=null;
				log("Trade Execution Timer Stop");
			}
		}

		//change timer constmax.... etc.
		private void AdjustTimerInterval()
		{
			// Polls every 200 ms while any slot is unsettled and every 500 ms otherwise, and logs
			// the interval only when it changes.
			if( UseTimer )
			{
				runTimer.Stop();
				int constmax=500;
				if ( allOrdersSettled == false)
				{
					constmax=200;
				}
				if (InnerTimer != constmax)
				{
					log("Timer interval = {0} final state: {1}",constmax,allOrdersSettled);
					InnerTimer = constmax;
				}
				runTimer.Interval=constmax;
				runTimer.Enabled=true;
			}
		}


		#region IBConnection Connection

		/// <summary>
		/// Static, so all instances share one client. The lock makes creation happen once, and the
		/// connect is retried under the lock only until it first succeeds.
		/// </summary>
		private static object ibConnectionLock = new Object();
		private static Client client ;
		private static bool ibConnected = false;

		/// <summary>
		/// connect only once!!! 
		/// </summary>
		private bool InitConnection()
		{
			// Returns true once any call has connected; after that it no longer calls Connected,
			// so a later drop is seen only by checkConnection.
			debug("InitConnection");
			lock (ibConnectionLock) 
			{
				if (client == null ) 
				{ 
					client= new Client();
				}

				if (!ibConnected)
				{
					debug("InitConnection, calling connected");

					if (client.Connected(1) == 0) 
					{ 
						log("InitConnection, Connected!");
						ibConnected = true;
					}
					else
					{
						log("InitConnection, NOT Connected!");
					}
				}
				
				return ibConnected;
			}
		}

		private bool checkConnection() 
		{
			// A return of 0 from Connected is treated as connected.
			bool res = client.Connected(LocalAccount) == 0;
			if (!res ) 
			{
				LocalAccount = 0;
			}
			else
			{
				LocalAccount = 1;//insurance
			}
			return res;				
		}


		#endregion IBConnection Connection
		public int FlatSymbol(string symbol)
		{
			// Cancels every open entry, stop or target order that uses this instance's naming for
			// the given symbol, whatever its common id, then flattens any position with a market
			// order. Returns the signed position read before flattening.
			int res = 0;
			if (checkConnection()) 
			{
				int pos = client.MarketPosition(symbol,account);
				res = pos;
				log("FlatSymbol, {0} open position = {1}",symbol, pos);

				string orders = client.Orders(account);
				// An empty order list splits into one empty line, which is still looked up by
				// isOrderClosed.
				string[] lines = orders.Split('|');
				foreach(string line in lines)
				{
					bool done = isOrderClosed(line);
					if (!done)
					{
						if ( nameMatch(line,"ORD",-1,symbol)) 
						{ 
							debug("FlatSymbol, Found entry order order = {0}",line); 
							CancelOrder(line);
						}
						for (int i=0; i < stopOrders.Length; i ++)
						{
							if ( nameMatch(line,"STOP",i,symbol))
							{ 
								debug("FlatSymbol, Found stop order order = {0}",line); 
								CancelOrder(line);
							}
							if ( nameMatch(line,"TRG",i,symbol))
							{ 
								debug("FlatSymbol, Found target order order = {0}",line); 
								CancelOrder(line);
							}
						}
					}
					
				}

				// FlatPosition also runs CancelAllOrders, which clears this instance's own slots
				// whatever the symbol.
				if (pos != 0)
				{
					log("FlatSymbol, {0} open position = {1}",symbol, pos);
					FlatPosition(symbol, pos);
				}
			}
			return res;
		}

		/// <summary>
		/// Rebuilds the entry id from a stop's common id and direction. It is adopted only when
		/// Filled does not return -1, which is taken to mean the order exists. Returns the
		/// adopted id, or null when there is none.
		/// </summary>
		public string RecoverEntryOrder(string commonID,int direction)
		{
			// An entry that is already tracked is kept and returned unchanged.
			string order = entryOrderInfo.OrderId; 
			if (order != null)
			{
				debug("warring, the entry order already exist"); 
				return order;
			}
			order = makeOrderStr("ORD",-1, Symbol,commonID,direction);
			//check order exists:
			if (client.Filled(order) != -1)
			{
				entryOrderInfo.OrderId = order;
				debug( "LoadExistingOrders, recover entry order. order = {0}",order);
			}
			else 
			{
				debug("LoadExistingOrders, failed to recover entry order. order = {0}",order);
			}
			return entryOrderInfo.OrderId;
		}

		//recorver from system fail
		/// <summary>
		/// get all existing orders and convert it to our local vars
		/// </summary>
		public string LoadExistingOrders()
		{
			// Returns null, or the symbol of the first order found whose name matches apart from
			// the symbol and that still holds a nonzero position there.
			string res = null;
			if (checkConnection()) 
			{
				// Clears every slot before adoption; the OCO ids it builds use the previous common
				// id and are rebuilt below once a common id is found.
				NewCommonOrderId();

				bool haveOpenOrders = false;
				int pos = client.MarketPosition(Symbol,account);
				log("LoadExistingOrders, open position = {0}",pos);

				string orders = client.Orders(account);
				string[] lines = orders.Split('|');
				string entryID = null;
				foreach(string line in lines)
				{
					// Empty lines, such as the one an empty order list yields, are skipped.
					if (line.Length >= 1) 
					{		
						bool found = isOrderClosed(line);
						if (!found)
						{
							// A line with this Symbol is adopted. Otherwise isOrderRollover tests
							// a shorter prefix to catch the same order name under another symbol.
							if ( nameMatch(line,"ORD",-1, Symbol)) 
							{ 
								debug("LoadExistingOrders, Found entry order order = {0}",line); 
								entryOrderInfo.OrderId = line; 
								haveOpenOrders = true;
							}
							else if ( isOrderRollover(line,"ORD",-1)) 
							{
								if ( res == null)
								{
									res = getOrderRollSymbol(line);
								}
							}

							for (int i=0; i < stopOrders.Length; i ++)
							{
								if ( nameMatch(line,"STOP",i, Symbol))
								{ 
									debug("LoadExistingOrders, Found stop order order = {0}",line); 
									// The slot's setter parses the common id and direction, which
									// are then used to rebuild the entry id.
									stopOrders[i].OrderId = line; 
									currentCommonId = stopOrders[i].CommonId;
							
									// Each stop found retries recovery, but an entry already
									// adopted is kept, so the first recovered entry wins.
									entryID = RecoverEntryOrder(stopOrders[i].CommonId,stopOrders[i].Direction);

									haveOpenOrders = true; 
								}
								else if ( isOrderRollover(line,"STOP",i)) 
								{
									if ( res == null)
									{
										res = getOrderRollSymbol(line);
									}
								}
								if ( nameMatch(line,"TRG",i, Symbol))
								{ 
									debug("LoadExistingOrders, Found target order order = {0}",line); 
									// Target ids are adopted and polled at once even when no stop
									// or entry is found; a target alone does not set
									// haveOpenOrders.
									targetOrders[i].OrderId = line;
									targetOrders[i].RefreshStatus();
									currentCommonId = stopOrders[i].CommonId;
								}
								else if ( isOrderRollover(line,"TRG",i)) 
								{
									if ( res == null)
									{
										res = getOrderRollSymbol(line);
									}
								}
							}
						}
					}
					
				}

				if (haveOpenOrders)
				{
					// The OCO ids below are built from currentCommonId. Without a recovered entry
					// it keeps the common id taken from the stop.
					if (entryOrderInfo.OrderId != null)
						currentCommonId = entryOrderInfo.CommonId;
					for (int i=0; i < stopOrders.Length; i ++)
					{
						stopOrders[i].OCO = GetOCOId(i);
						targetOrders[i].OCO = stopOrders[i].OCO;
					}
					// Takes the direction last parsed into the entry slot as the trade direction
					// for the sides of later stops and targets.
					PrevOrderDirection = entryOrderInfo.Direction;
					UpdatePositionStatus();
					log("LoadExistingOrders, filled {0}, < totalCovered {1}",entryOrderInfo.filledQty, totalCovered);
					if (entryID == null)
					{
						// When no stop yielded an entry id, the entry fill is rebuilt from the
						// broker position so that GetPosition returns its size. For example,
						// position -2 with 1 target lot filled gives a fill of 3 and an open
						// quantity of 3 - 1 = 2.
						entryOrderInfo.filledQty = Math.Abs(pos) + totalCovered;
						// Marked as not pending so that ExecuteOrder does not place a new entry
						// for an adopted position.
						entryPending = false;
						UpdatePositionStatus();

						log("LoadExistingOrders, Found open orders, filled {0} Covered {1} position {2}",entryOrderInfo.filledQty,totalCovered,entryOrderInfo.filledQty-totalCovered);
					}
				}
				else 
				{
					for (int i=0; i < stopOrders.Length; i ++)
					{
						// Only logs targets that have no stop; their ids stay in the slots.
						if (targetOrders[i].OrderId != null && stopOrders[i].OrderId == null)
						{
							debug("error , found target id without stop order. target order=" + targetOrders[i].OrderId);
						}
					}
				}
			}
			return res;//null or rollover symbol
		}

		public void UpdatePositionStatus()
		{
			// The entry fill is captured before polling so that a change can trigger
			// ProcessPendingChanges below.
			int ordersFilled = entryOrderInfo.filledQty;
			if (checkConnection()) 
			{
				bool isFlat = true; 
				entryOrderInfo.RefreshStatus();
				isFlat = isFlat && entryOrderInfo.IsSettled;
				// Recomputed from scratch on each poll; when the connection check fails,
				// totalCovered and allOrdersSettled keep their last values.
				totalCovered = 0;
				// check the covered status
				for (int i=0; i < stopOrders.Length; i ++)
				{
					stopOrders[i].RefreshStatus();
					targetOrders[i].RefreshStatus();
					totalCovered += stopOrders[i].filledQty;
					totalCovered += targetOrders[i].filledQty;
					isFlat = isFlat && stopOrders[i].IsSettled;
					isFlat = isFlat && targetOrders[i].IsSettled;
				}
				allOrdersSettled = isFlat;
			}
			// in some cases entry order was never add
			if ( !entryOrderInfo.IsSettled && totalCovered != 0)
			{
				// Once any stop or target has filled, a still-working entry is cancelled; refresh
				// is false so that this call does not start another poll.
				entryOrderInfo.CancelIfOpen(false);
			}
			NotifyOrderUpdate();
			if (ordersFilled != entryOrderInfo.filledQty)
			{
				// A change in the entry fill resizes the stops and targets; with a stop price set
				// and no target quantities, a fill going from 0 to 2 sends a stop for 2.
				ordersDirty = true;
				ProcessPendingChanges();
			}
		}

		private void NotifyOrderUpdate()
		{
			// Fires only when the status, fill or covered quantity differs from the last
			// notification; the direction passed is PrevOrderDirection and is not re-read from the
			// broker.
			if (entryOrderInfo.status != LastEntryOrderStatus || entryOrderInfo.filledQty != LastEntryOrderFilled || totalCovered != LastEntryOrderCovered )
			{
				debug("Update Entry Status: {0} Filled: {1} Covered: {2} Open Position: {3}",
						entryOrderInfo.status, entryOrderInfo.filledQty, totalCovered, entryOrderInfo.filledQty-totalCovered);
				if (TradeStatusChanged != null) TradeStatusChanged(this,entryOrderInfo.status,PrevOrderDirection,entryOrderInfo.filledQty,totalCovered);
				LastEntryOrderStatus = entryOrderInfo.status;
				LastEntryOrderFilled = entryOrderInfo.filledQty;
				LastEntryOrderCovered = totalCovered;
			}
			
		}

		public void PrepareEntry()
		{
			// Has to precede each new entry. It cancels the previous trade's orders under their
			// old ids, then takes a new common id before NewCommonOrderId rebuilds the OCO ids
			// from it; swapping the last two steps would leave the OCO ids on the old common id.
			log("PrepareEntry");
			CancelAllOrders();			

			entryPending = true;
			ordersDirty = true;

			currentCommonId = client.NewOrderId();

			NewCommonOrderId();
			
			UpdatePositionStatus();
			AdjustTimerInterval();
		}

		/// <summary>
		/// common order id and stat info initialization
		/// </summary>
		private void NewCommonOrderId()
		{
			// Resets all slots without cancelling anything at the broker; stop i and target i get
			// the same OCO id, built from currentCommonId.
			totalCovered = 0;
			entryOrderInfo.Reset();
			for (int i=0; i < stopOrders.Length; i ++)
			{
				stopOrders[i].Reset();
				targetOrders[i].Reset();
				stopOrders[i].OCO = GetOCOId(i);
				targetOrders[i].OCO = stopOrders[i].OCO;
			}
		}

		//order will be placed after Execute()
		public int EntryMarket(string name,int direction, int qnt)
		{
			// Only records the entry; name is not used, and a market entry leaves the stored entry
			// price as it was.
			placeEntryOrderType = OrderKind.Market;
			PrevOrderDirection			= direction;
			PrevOrderQty				= qnt;
			return 0;
		}

		//order will be placed after Execute()
		public int EntryLimit(string name, int direction, double price, int qnt)
		{
			placeEntryOrderType = OrderKind.Limit;
			placeEntryPrice = price;
			PrevOrderDirection = direction;
			PrevOrderQty = qnt;	
			return 0;
		}

		//order will be placed after Execute()
		public int EntryStop(string name, int direction, double price, int qnt)
		{
			placeEntryOrderType			= OrderKind.Stop2;
			placeEntryPrice				= price;
			PrevOrderDirection			= direction;
			PrevOrderQty				= qnt;
			return 0;
		}

		//order will be placed after Execute()
		public int SetStopLoss(double price)
		{
			// One price for all three stops; a price of 0 or NaN leaves the stops unplaced.
			newStopLossPrice = price;
			ordersDirty= true;
			return 0;
		}		

		//order will be placed after Execute()
		public int SetProfitTarget(double price)
		{
			// Sizes target 1 to the current open position, read through GetPosition, which polls;
			// when flat, nothing is recorded and ordersDirty is not set.
			int pos = GetPosition();
			if (pos != 0)
			{
				newProfitTargetPrice = price;
				newProfitTargetQty = pos;
				ordersDirty = true;
			}
			return 0;
		}

		//order will be placed after Execute()
		public int SetProfitTarget(int index, int qnt, double price)
		{
			// Indexes 1 to 3 map to slots 0 to 2; any other index only marks the orders dirty.
			if (index == 1)
			{
				newProfitTargetPrice = price;
				newProfitTargetQty = qnt;
			}
			else if (index == 2)
			{
				newProfitTarget2Price = price;
				newProfitTarget2Qty = qnt;
			}
			else if (index == 3)
			{
				newProfitTarget3Price = price;
				newProfitTarget3Qty = qnt;
			}
			ordersDirty = true;
			return 0;
		}

		public void CancelWorkingEntryOrder()
		{
			entryOrderInfo.CancelIfOpen();
		}

		private int PlaceStopTargetOrder(int index, int qnt)
		{
			int status = 0;
			// Nothing is sent for a zero quantity or for a stop price of 0 or NaN, and the result
			// is then 0.
			if (!double.IsNaN(newStopLossPrice) && qnt> 0 && newStopLossPrice != 0)//ignore old stop order
			{
				// A PLACE or CHANGE is sent only when the slot has no id or when the quantity or
				// price differs from the last accepted send.
				if (stopOrders[index].OrderId == null || stopOrders[index].lastQty != qnt || stopOrders[index].lastPrice != newStopLossPrice )
				{
					log("Placing STOP id:{0} qnt:{1}@{2}",index,qnt,newStopLossPrice);
					stopOrders[index].IsSettled = false;
					if(stopOrders[index].OrderId == null)
					{
						// Stop ids use the entry's common id, as in A_STOP1_ES_123_1. The side is
						// opposite the entry: direction 1 sells, and any other value buys.
						stopOrders[index].OrderId = makeOrderStr("STOP",index,Symbol,entryOrderInfo.CommonId,PrevOrderDirection);
						status = client.Command("PLACE",account, symbol,(PrevOrderDirection!=1 ? "BUY":"SELL"),qnt,"STOP",0,newStopLossPrice, StopAndTargetOrderType,stopOrders[index].OCO,stopOrders[index].OrderId, "", "");
					}
					else 
					{
						// CHANGE reuses the id and sends only the quantity and the stop price.
						status = client.Command("CHANGE","", "", "", qnt, "", 0, newStopLossPrice, "", "",stopOrders[index].OrderId, "", "");
					}
					// Quantity and price are remembered only on status 0, so a rejected send is
					// retried on the next pass.
					if (status == 0 )
					{ 
						stopOrders[index].lastQty = qnt;
						stopOrders[index].lastPrice = newStopLossPrice;
					}
					log("Execute, Place Stop order {0} {1} id: {6}, dir:{2} qty:{3} ordId:{4} result:{5}", account, symbol, PrevOrderDirection, qnt, stopOrders[index].OrderId, status,index);
				}
			}
			return status;
		}

		private int PlaceTargetOrder(int index, int qnt, double price)
		{
			// Follows the same rules as PlaceStopTargetOrder, but sends a LIMIT order with price
			// in the limit-price argument.
			int status = 0;
			if (!double.IsNaN(price) && qnt > 0 && price != 0)//ignore old stop order
			{
				//if some chages were made and the old order still pending don't emit new commands
				if ( targetOrders[index].OrderId == null || targetOrders[index].lastQty != qnt || 
					targetOrders[index].lastPrice != price )
				{
					debug("Placing Target id:{0} qnt:{1}@{2}",index,qnt,price);
					targetOrders[index].IsSettled = false;
					if(targetOrders[index].OrderId == null)
					{
						targetOrders[index].OrderId = makeOrderStr("TRG",index,Symbol,entryOrderInfo.CommonId,PrevOrderDirection);
						// An id the broker already knows, from a finished target of this trade, gets
						// a new number after the common id, so a fresh order is placed.
						if (client.Filled(targetOrders[index].OrderId) != -1)
							targetOrders[index].OrderId = makeOrderStr("TRG",index,Symbol,entryOrderInfo.CommonId + "." + client.NewOrderId(),PrevOrderDirection);
						status = client.Command("PLACE",account, symbol,(PrevOrderDirection!=1 ? "BUY":"SELL"),qnt,"LIMIT",price,0, StopAndTargetOrderType,targetOrders[index].OCO,targetOrders[index].OrderId, "", "");
					}
					else 
					{
						status = client.Command("CHANGE", "", "", "", qnt, "", price, 0, "", "",targetOrders[index].OrderId, "", "");
					}
					if (status == 0 )
					{
						targetOrders[index].lastQty = qnt;
						targetOrders[index].lastPrice = price;
					}
					log("Execute, Place order Target {0} {1} dir:{2} qty:{3} ordId:{4} result:{5}", account, symbol, PrevOrderDirection, qnt, targetOrders[index].OrderId, status);
				}
			}
			return status;
		}

		private  int ProcessPendingChanges()
		{
			// Splits the entry fill among the slots. Stop 1 takes min(fill, target 1 quantity), or
			// the whole fill when that is 0 or less, and each later slot takes min(rest, its
			// target quantity). A fill of 5 with target quantities 2, 2 and 2 gives stops and
			// targets of 2, 2 and 1.
			if (InitConnection() && checkConnection())
			{
				if (ordersDirty)
				{
					int status = 0;
					int leftPosQty = 0;
					if ( status == 0)
					{
						leftPosQty = entryOrderInfo.filledQty;
						int stopQty = Math.Min(leftPosQty, newProfitTargetQty);
						if (stopQty<=0) stopQty = leftPosQty;
						status = PlaceStopTargetOrder(0,stopQty);
						leftPosQty -= stopQty;
						stopQty = Math.Min(leftPosQty, newProfitTarget2Qty);
						// The statuses are joined, so a failure of any stop keeps ordersDirty set
						// and holds the targets back until the stops are sent again.
						status |= PlaceStopTargetOrder(1,stopQty);
						leftPosQty -= stopQty;
						stopQty = Math.Min(leftPosQty, newProfitTarget3Qty);
						status |= PlaceStopTargetOrder(2,stopQty);
						ordersDirty = status != 0;
					}
					if (status == 0)
					{
						// Targets start again from the full fill; their status is not kept, so a
						// failed target send does not set ordersDirty again.
						leftPosQty = entryOrderInfo.filledQty;
						int targetQty = Math.Min(leftPosQty, newProfitTargetQty);
						status = PlaceTargetOrder(0,targetQty,newProfitTargetPrice);
						leftPosQty -= targetQty;
						targetQty = Math.Min(leftPosQty, newProfitTarget2Qty);
						status = PlaceTargetOrder(1,targetQty,newProfitTarget2Price);
						leftPosQty -= targetQty;
						targetQty = Math.Min(leftPosQty, newProfitTarget3Qty);
						status = PlaceTargetOrder(2,targetQty,newProfitTarget3Price);
					}
				}
			} 

			// Always returns 0, whatever the sends returned.
			return 0;
		}

		public int FlatPosition()
		{
			// Cancels all tracked orders and, when the open quantity is positive, sends a market
			// order for it on the side opposite the entry direction; returns the command result,
			// or 0 when nothing was sent.
			int res = 0;
			int position = GetPosition();
			if (position != 0)
			{
				CancelAllOrders();
				if (position > 0) 
				{
					string FlatOrdId = string.Format("FLAT_{0}_{1}",Symbol,client.NewOrderId());
					res = client.Command("PLACE",account, symbol,(PrevOrderDirection!=1 ? "BUY":"SELL"),position,"MARKET",0,0, StopAndTargetOrderType,"",client.NewOrderId(), "", "");
					log("Flat all {0}, Issue market order to close position, result:{1}",position,res);
				}
				position = GetPosition();
			}
			return res;
		}

		public int FlatPosition(string symbol,int pos)
		{
			int res = 0;
			// The sign of pos picks the side: pos -3 buys 3 and pos 3 sells 3. CancelAllOrders
			// still acts on this instance's own slots.
			int qty = Math.Abs(pos);
			CancelAllOrders();
			if (qty > 0) 
			{
				string FlatOrdId = string.Format("FLAT_{0}_{1}",symbol,client.NewOrderId());
				res = client.Command("PLACE",account, symbol,(pos < 0 ? "BUY":"SELL"),qty,"MARKET",0,0, StopAndTargetOrderType,"",client.NewOrderId(), "", "");
				log("Flat {0} all {1}, Issue market order to close position, result:{2}",symbol,qty,res);
			}
			return res;
		}

		public int ExitLimit(double limitPrice)
		{
			// Puts the whole open position on target slot 0 at limitPrice, replacing any earlier
			// target 1 size.
			int res = 0;
			int qty = GetPosition();
			if (qty != 0)
			{
				// A slot 0 target that was already sent and is now final loses its id, so
				// PlaceTargetOrder sends a new PLACE instead of a CHANGE.
				if (targetOrders[0].lastQty > 0 && targetOrders[0].IsSettled)
				{
					targetOrders[0].OrderId = null;
				}
				log("Going to PlaceTargetOrder, qnt: {0} {1}",qty,limitPrice);
				res = PlaceTargetOrder(0,qty,limitPrice);
			}
			return res;
		}


		public int ExecuteOrder()
		{
			// Returns the result of the last entry command, 0 when none was sent, or -1 with
			// status Error when not connected.
			int res = 0;
			if (InitConnection() && checkConnection())
			{
				if (entryOrderInfo.OrderId != null)
				{
					// A working entry whose quantity, direction or price changed since the last
					// call is modified in place, but the call throws when the order kind also
					// changed or the entry is a market order.
					if (PrevEntryOrderQty != PrevOrderQty 
						||PrevEntryOrderDirection != PrevOrderDirection 
						|| PrevEntryOrderLimitPrice != placeEntryPrice )
					{
						if (PrevEntryOrderType != placeEntryOrderType || PrevEntryOrderType == OrderKind.Market) 
						{
							log("Can't Modify existing order type from:{0} to:{1}",PrevEntryOrderType,placeEntryOrderType);
							throw new Exception("Cannot modify order type");
						}
						else 
						{	
							log("Modify existing order {0} {1} @ {2}",PrevOrderQty,PrevOrderDirection,placeEntryPrice);
							// A limit entry's price goes in the limit argument and a stop entry's
							// price in the stop argument.
							if (placeEntryOrderType == OrderKind.Limit)
							{
								res = client.Command("CHANGE","", "", "", PrevOrderQty, "", placeEntryPrice, 0, "", "",entryOrderInfo.OrderId, "", "");
							}
							else if(placeEntryOrderType == OrderKind.Stop2)
							{
								res = client.Command("CHANGE","", "", "", PrevOrderQty, "", 0, placeEntryPrice, "", "",entryOrderInfo.OrderId, "", "");
							}
						}
					}
				}

				if (entryPending) // place new order
				{				
					// While the entry is pending it is sent again under the same id, so a failed
					// PLACE is retried by the next ExecuteOrder.
					entryOrderInfo.IsSettled = false;
					// A new id is built from currentCommonId only when none exists, as in
					// A_ORD_ES_123_1; direction 1 buys and any other value sells.
					if (entryOrderInfo.OrderId == null)
					{
						entryOrderInfo.OrderId = makeOrderStr("ORD",-1, Symbol,currentCommonId,PrevOrderDirection);
						entryNote = "";
					}
					if (placeEntryOrderType == OrderKind.Limit)
					{
						res = client.Command("PLACE",account, symbol,(PrevOrderDirection==1 ? "BUY":"SELL"),PrevOrderQty,"LIMIT",placeEntryPrice,0, StopAndTargetOrderType,entryOrderInfo.OCO ,entryOrderInfo.OrderId, "", entryNote);
						log("Execute Entry, Place limit order {0} {1} limit:{6} dir:{2} qty:{3} ordId:{4} result:{5}", account, symbol, PrevOrderDirection, PrevOrderQty, entryOrderInfo.OrderId, res,placeEntryPrice);
					}
					else if(placeEntryOrderType == OrderKind.Stop2)
					{
						res = client.Command("PLACE",account, symbol,(PrevOrderDirection==1 ? "BUY":"SELL"),PrevOrderQty,"STOP",0,placeEntryPrice, StopAndTargetOrderType,entryOrderInfo.OCO,entryOrderInfo.OrderId, "", entryNote);
						log("Execute Entry, Place limit order {0} {1} limit:{6} dir:{2} qty:{3} ordId:{4} result:{5}", account, symbol, PrevOrderDirection, PrevOrderQty, entryOrderInfo.OrderId, res,placeEntryPrice);
					}
					else
					{
						res = client.Command("PLACE",account, symbol,(PrevOrderDirection==1 ? "BUY":"SELL"),PrevOrderQty,"MARKET",0,0, StopAndTargetOrderType,"",entryOrderInfo.OrderId, "", entryNote);
						log("Execute Entry, Place order {0} {1} dir:{2} qty:{3} ordId:{4} result:{5}", account, symbol, PrevOrderDirection, PrevOrderQty, entryOrderInfo.OrderId, res);
					}
					entryPending = !(res == 0);	
				}
				else
				{
					// Without a pending entry the call still polls, and that poll may itself run
					// ProcessPendingChanges.
					UpdatePositionStatus();
				}
				// Snapshot that the modify check compares against on the next call.
				PrevEntryOrderQty = PrevOrderQty;
				PrevEntryOrderDirection = PrevOrderDirection;
				PrevEntryOrderType = placeEntryOrderType;
				PrevEntryOrderLimitPrice = placeEntryPrice;

				// Runs after the entry is sent, so stops and targets follow any fill already
				// known.
				ProcessPendingChanges();
			}
			else 
			{
				entryOrderInfo.status = "Error";
				NotifyOrderUpdate();
				res = -1;
			}

			return res;
		}

		/// <summary>
		/// cancel a working order
		/// </summary>
		/// <param name="ibOrderId"></param>
		private int CancelOrder(string ibOrderId, bool refresh = true)
		{
			// Returns -1 without sending when the id is null, otherwise the CANCEL result; account
			// and symbol come from this instance even for lines found by FlatSymbol.
			int cmdResult = -1;
			if (ibOrderId != null)
			{
				cmdResult = client.Command("CANCEL",account,symbol,"",0,"",0,0,"","",ibOrderId, "", "");
				log("Cancel order id {0} result {1}", ibOrderId, cmdResult);
			}
			// Each cancel triggers a full refresh, so cancelling several orders polls the broker
			// once per order; a cancel sent from within the refresh leaves it to the next one.
			if (refresh) UpdatePositionStatus();
			return cmdResult;
		}

		public int CancelAllOrders()
		{
			// Each open slot is cancelled and then reset, so local tracking is cleared whatever
			// the cancel returned; each CancelIfOpen also polls.
			debug("Going to cancel all orders");
			entryOrderInfo.CancelIfOpen();
			entryOrderInfo.Reset();
			entryNote = null;
			for (int i=0; i < stopOrders.Length; i ++)
			{
				stopOrders[i].CancelIfOpen();
				targetOrders[i].CancelIfOpen();
				stopOrders[i].Reset();
				targetOrders[i].Reset();
			}
			totalCovered = 0;
			UpdatePositionStatus();
			return 0;
		}

		public int GetPosition()
		{
			// Polls first, then returns the entry fill minus the covered quantity: a fill of 3
			// with 1 covered gives 2. The value is not signed by direction.
			UpdatePositionStatus();
			return entryOrderInfo.filledQty-totalCovered;
		}

		public string StopAndTargetOrderType 
		{ 
			get { return stopAndTargetOrderType; } 
			set { stopAndTargetOrderType = value; }
		}

		#endregion

		#region Misc

		public bool isFlat 
		{
			get
			{
				// Reading this property polls the broker through GetPosition.
				return GetPosition() == 0 && allOrdersSettled;
			}
		}



		
		public string GetOCOId(int i)
		{
			// Slot 1, symbol ES and common id 123 give OCO1_ES_123; a negative index leaves the
			// number out.
			return string.Format("OCO{0}_{1}_{2}",(i>=0?i.ToString():""),Symbol,currentCommonId);
		}

		private bool nameMatch(string line, string name, int id, string symbol)
		{
			// Prefix match that ignores the common id and direction: A_STOP0_ES_ matches any stop
			// 0 for ES that carries this prefix.
			return line.StartsWith(makeOrderStrForMatching(name,id,symbol,""));
		}

		private bool isOrderRollover(string line, string name, int id)
		{
			string str = makeOrderStrForMatching(name,id,Symbol,"");
			// Drops the last six characters of the prefix. For a four-character symbol that is
			// exactly the symbol and its underscores, so A_ORD_ESM5_ becomes A_ORD and matches the
			// same name under any symbol. For other symbol lengths the kept prefix is longer or
			// shorter.
			str = str.Substring(0,str.Length-6);
			bool res = line.StartsWith(str);
			return res;
		}

		private string getOrderSymbol(string line)
		{
			// For A_ORD_ESM5_123_1 the fields are A, ORD, ESM5, 123 and 1, which gives ESM5.
			string[] tok = line.Split('_');
			// The symbol is the third-to-last field because the id ends with the common id and the direction.
			return tok[tok.Length-3];
		}
		
		private string getOrderRollSymbol(string line)
		{
			string str = getOrderSymbol(line);
			// A symbol counts as a rollover only while it still holds a position.
			int pos = client.MarketPosition(str,account);
			if (pos != 0)
			{
				log("Found rollover order: {0} Symbol:{1}",line,str);
				return str;
			}
			return null;
		}

		private  string makeOrderStr(string name, int id, string symbol, string commonID, int direction)
		{
			// Builds prefix_nameIndex_symbol_commonId_direction, as in A_STOP0_ES_123_1; a
			// negative index is left out, as in the entry id A_ORD_ES_123_1. The OrderId setter's
			// parsing depends on this field order.
			return string.Format("{0}_{1}{2}_{3}_{4}_{5}",AdditionaInfo,name,(id>=0?id.ToString():""),symbol,commonID,direction);
		}

		private string makeOrderStrForMatching(string name, int id, string symbol, string commonID)
		{
			// Same layout without the direction; with an empty common id it ends in an underscore
			// and serves as a prefix.
			return string.Format("{0}_{1}{2}_{3}_{4}",AdditionaInfo,name,(id>=0?id.ToString():""),symbol,commonID);
		}



		private bool isOrderClosed(string orderId)
		{
			// Uses the same three final statuses as RefreshStatus; any other status string counts
			// as open.
			string status = client.OrderStatus(orderId);
			debug("Order {0} status {1}",orderId ,status);
			return status == "Filled" || status == "Rejected" || status == "Cancelled";
		}
		
		/// <summary>
		/// Entry kinds: Stop2 is sent as a STOP order, Limit as LIMIT and Market as MARKET.
		/// </summary>
		internal enum OrderKind
		{
			Limit = 0,
			Stop2 = 1,
			Market = 2
		};

		#endregion


	}



}
