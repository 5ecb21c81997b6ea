using System;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using System.Windows.Forms;

using TradeExecution;



namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Wrapper for the trade execution engine client
    /// </summary>
    public class TradeExecutionDirect : Indicator, ITradeExecutor
    {
        #region Variables
        // Static variable so only one instance is created.
        private static Object s_lock = new Object();
        /// <summary>
        /// Shared by every instance, with access guarded by s_lock in InitConnection. Once
        /// _connected becomes true, nothing shown here sets it back to false.
        /// </summary>
        private static TradeExecution.Client _tradeEngine;
        private static bool _connected = false;
        private int m_oldInterval;

        private int qtyFilled = 0;
        private int _qty = 0;
        private double _avgEntryPrice;
        private double _avgPrice = Double.NaN;
        private int _pos;
        private int _realizedQty;
        private double _realizedProfit;
        private bool _orderOver = true;
        private string _sAct;
        public bool useTimer { get; set; }
        private System.Windows.Forms.Timer _timer;
        private bool _updateExecutionEnabled = false;

        
        private int _connection_ID = 1;

        private string tradeAccount;
        private string tradeOrderType = "Gtc";
        private string tradeSymbol;

        private string orderId;
        private string execId;
        private Final.Logger logger;
        private TradeExecution.TradeExecution _bracket;
        private int _bracketPos;
        private double _bracketProfit;
        #endregion



        /// <summary>
        /// Called on Indictor Startup
        /// </summary>
        protected override void Initialize()
        {
            // setup new simplified logger
            logger = new Final.Logger("TE", "TE", "TE");
            logger.logToTrace = true;

            CalculateOnBarClose = true;
            Overlay = true;
            PriceTypeSupported = false;

            // connection is immediately initiated when indicator starts.
            InitConnection();

            // timer is started only when requested.
            if (this.useTimer)
            {
                _timer = new Timer();
                _timer.Tick += new EventHandler(TimerEventProcessor);
                _timer.Interval = 1000;
                _timer.Enabled = true;
            }
            
        }

        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            UpdatePositionStatus();

            UpdateTimerInterval();

        }

        /// <summary>
        /// Stop the Timer for this instance
        /// </summary>
        public void Stop()
        {
            if (this.useTimer)
            {
                _timer.Stop();
                _timer = null;
                log("Trade Execution Timer Stop");
            }
        }

        /// <summary>
        /// For dynamic control of the Timer update cycle
        /// </summary>
        private void UpdateTimerInterval()
        {
            // The timer polls faster while an order is in flight (200 ms) and slower when idle
            // (500 ms).
            if (this.useTimer)
            {
                // time is stopped to for changing the timer
                _timer.Stop();

                // timer is set to smaller intervals when trading is in progress,
                // it is bigger when no execution command is in progress
                int newInterval = _orderOver ? 500 : 200;

                // log only when changed
                if (m_oldInterval != newInterval)
                {
                    log("Timer interval = {0} final state: {1}", newInterval, _orderOver);
                    m_oldInterval = newInterval;
                }

                // assign new interval
                _timer.Interval = newInterval;

                // timer is re-started.
                _timer.Enabled = true;
            }
        }

        /// <summary>
        /// Make sure connection to trade execution engine
        /// </summary>
        /// <returns></returns>
        private bool InitConnection()
        {
            // this is only done on the first instance to initiate the first connection, all other connections are just copies of the single instance.
            lock (s_lock)
            {

                if (_tradeEngine == null)
                {
                    _tradeEngine = new Client();
                }
                // check if call to Connect is necessary, once connected its done.
                if (!_connected)
                {
                    log( "InitConnection, calling connected");
                    if (_tradeEngine.Connected(1) == 0)
                    {
                        log("InitConnection, Connected!");
                        _connected = true;
                    }
                    else
                    {
                        log("InitConnection, NOT Connected!");
                    }
                }
                return _connected;
            }
        }
        /// <summary>
        /// Check to make sure connection to the trade execution engine is considered active
        /// </summary>
        /// <returns></returns>
        private bool StillConnected()
        {
            // A failed check sets the id to 0, and the next call then checks connection 0.
            bool isConnected = _tradeEngine.Connected(_connection_ID)==0;
            if (!isConnected)
            {
                _connection_ID = 0;
            }
            else
            {
                _connection_ID = 1;
            }
            return isConnected;
        }
        /// <summary>
        /// Account used when placing orders
        /// </summary>
        public string Account
        {
            get { return tradeAccount; }
            set { tradeAccount = value; }
        }

        /// <summary>
        /// Symbol used when placing orders
        /// </summary>
        public string Symbol
        {
            get { return tradeSymbol; }
            set { tradeSymbol = value; }
        }

        /// <summary>
        /// Order type passed to the engine for stop and target orders
        /// </summary>
        public string StopAndTargetOrderType
        {
            get { return tradeOrderType; }
            set { tradeOrderType = value; }
        }

        #region override OnBarUpdate
        /// <summary>
        /// Used to perform bar by bar processing.
        /// </summary>
        protected override void OnBarUpdate()
        {
            if (!_updateExecutionEnabled)
            {
                _updateExecutionEnabled = true;
            }

            
        }
        #endregion

        /// <summary>
        /// Entry()
        /// </summary>
        /// <param name="name"></param>
        /// <param name="direction"></param>
        /// <param name="qnt"></param>
        /// <returns></returns>
        public int Entry(string name, int direction, int qnt)
        {
            int result = -1;
            UpdatePositionStatus();
            // Only one order may be open at a time. A new entry is refused until the last order
            // reaches a final status.
            if (_orderOver)
            {
                if (InitConnection() && StillConnected())
                {
                    execId = "";
                    orderId = _tradeEngine.NewOrderId();
                    _orderOver = false;
                    qtyFilled = 0;
                    _sAct = "";
                    // _qty holds the fill sign, +1 or -1, not the order size. Filled counts are
                    // multiplied by it to get a signed position change.
                    _qty = direction;
                    result = _tradeEngine.Command("PLACE", tradeAccount, tradeSymbol, direction == 1 ? "BUY" : "SELL", qnt, "MARKET", 0, 0, tradeOrderType, "",orderId, "", execId);
                    _orderOver = result != 0;
                    log("Execute Entry, Place order {0} {1} dir:{2} qty:{3} ordId:{4} result:{5}", tradeAccount, tradeSymbol, direction, qnt, orderId, result);
                }
            }
            else
            {
                log("Not in final state, cannot have new entry yet");
            }
            return result;
        }

        /// <summary>
        /// Exit()
        /// </summary>
        /// <returns></returns>
        public  int Exit()
        {
            int result = -1;
            UpdatePositionStatus();
            if (_orderOver)
            {
                if (_bracketPos != 0)
                {
                    // The bracket's open position is closed by the market exit below: its stop and
                    // targets are cancelled and its entry fill joins the average the exit is priced against.
                    _avgPrice = (_avgEntryPrice * _pos + _tradeEngine.AvgFillPrice(_bracket.entryOrderInfo.OrderId) * _bracketPos) / (_pos + _bracketPos);
                    _pos = _realizedQty = _pos + _bracketPos;
                    _bracket.CancelAllOrders();
                }
                if (_pos != 0)
                {
                    if (InitConnection() && StillConnected())
                    {
                        execId = "";
                        orderId = _tradeEngine.NewOrderId();
                        _orderOver = false;
                        qtyFilled = 0;
                        _sAct = "";
                        // The exit trades the whole position in the opposite direction. For
                        // example, _pos = -3 gives a BUY of 3 with sign +1.
                        _qty = (_pos < 0) ? 1 : -1;
                        result = _tradeEngine.Command("PLACE", tradeAccount, tradeSymbol, _pos < 0 ? "BUY" : "SELL", Math.Abs(_pos), "MARKET", 0, 0, tradeOrderType, "", orderId, "", execId);
                        _orderOver = result != 0;
                        log("Execute Exit , Place order {0} {1} dir:{2} qty:{3} ordId:{4} result:{5}", tradeAccount, tradeSymbol, _pos < 0 ? "BUY" : "SELL", Math.Abs(_pos), orderId, result);
                    }
                }
            }
            else
            {
                log("Not in final state, cannot exit yet");
            }

            return result;
        }

        public  int CancelOrder()
        {
            return Bracket().CancelAllOrders();
        }

        /// <summary>
        /// The order engine that places limit entries with their stop and targets, over the same
        /// trade execution engine
        /// </summary>
        private TradeExecution.TradeExecution Bracket()
        {
            if (_bracket == null)
            {
                _bracket = new TradeExecution.TradeExecution(logger, "", useTimer);
                _bracket.TradeStatusChanged += BracketStatusChanged;
            }
            _bracket.Account = tradeAccount;
            _bracket.Symbol = tradeSymbol;
            _bracket.StopAndTargetOrderType = tradeOrderType;
            return _bracket;
        }

        /// <summary>
        /// Keeps the bracket's signed open position, and counts the profit of its stop and target
        /// fills against its entry fill. A cancelled bracket drops its orders; the profit it made stays counted.
        /// </summary>
        private void BracketStatusChanged(TradeExecution.TradeExecution sender, string orderStatus, int direction, int filled, int covered)
        {
            _bracketPos = direction * (filled - covered);
            double profit = 0;
            foreach (TradeExecution.TradeExecution.OrderInfo[] exits in new[] { sender.stopOrders, sender.targetOrders })
            {
                foreach (TradeExecution.TradeExecution.OrderInfo exit in exits)
                {
                    if (exit.filledQty > 0)
                    {
                        profit += (_tradeEngine.AvgFillPrice(exit.OrderId) - _tradeEngine.AvgFillPrice(sender.entryOrderInfo.OrderId)) * exit.filledQty * direction * Bars.Instrument.MasterInstrument.PointValue;
                    }
                }
            }
            if (covered > 0)
            {
                _realizedProfit += profit - _bracketProfit;
            }
            _bracketProfit = profit;
        }

        internal void RefreshOrderStatus()
        {
            if (!_orderOver)
            {
                if (orderId != null)
                {
                    // The whole fill of this order so far is added to the realized position.
                    _sAct = _tradeEngine.OrderStatus(orderId);
                    qtyFilled = _qty * _tradeEngine.Filled(orderId);
                    double newAvgEntryPrice = _tradeEngine.AvgFillPrice(orderId);
                    _pos = _realizedQty + qtyFilled;

                    // Only these three statuses end the order. Any other status keeps _orderOver
                    // false and blocks new entries and exits.
                    if (_sAct == "Filled" || _sAct == "Rejected" || _sAct == "Cancelled" )
                    {
                        _orderOver = true;

                        if (_pos != 0)
                        {
                            // Weighted average entry price. For example, 1 held at 100 plus 1
                            // filled at 102 gives an average of 101.
                            _avgPrice = (_avgEntryPrice * _realizedQty + newAvgEntryPrice * (_pos - _realizedQty)) / _pos;
                            _avgEntryPrice = _avgPrice;
                        }
                        else
                        {
                            // Runs when the position went flat. Profit is the entry average minus
                            // the exit price, times the signed fill and the point value. For
                            // example, long 1 at 100 closed at 102 with point value 50 gives +100.
                            _realizedProfit += (newAvgEntryPrice - _avgPrice) * qtyFilled * Bars.Instrument.MasterInstrument.PointValue * -1.0;
                        }
                        _realizedQty = _pos;
                    }
                }
            }
        }

        public void UpdatePositionStatus()
        {
            if (InitConnection() && StillConnected())
            {
                RefreshOrderStatus();
                if (_bracket != null) _bracket.UpdatePositionStatus();
            }
        }

        /// <summary>
        /// GetPosition()
        /// 
        /// Refreshes the status of the currently executing order and returns the current position.
        /// </summary>
        /// <returns></returns>
        public int GetPosition()
        {
            UpdatePositionStatus();

            return _pos + _bracketPos;

        }

        public double GetProfit()
        {
            UpdatePositionStatus();

            return _realizedProfit;
        }

        public int EntryLimit(string name, int direction, double price, int qnt)
        {
            Bracket().PrepareEntry();
            return Bracket().EntryLimit(name, direction, price, qnt);
        }

        public int SetStopLoss(double price)
        {
            return Bracket().SetStopLoss(price);
        }

        public int SetProfitTarget(int index, int qnt, double price)
        {
            return Bracket().SetProfitTarget(index, qnt, price);
        }

        public int ExecuteOrder()
        {
            return Bracket().ExecuteOrder();
        }
    }
}
