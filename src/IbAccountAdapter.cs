/*
 * Connects an IB API client on the local host as soon as the adapter is built, logs the events it
 * raises, and sends orders built from NinjaTrader order parameters. The NextValidId handler and
 * PlaceOrder share m_nextOrderId, so orders sent before that event arrives use ids counted up from
 * 0. If both connection attempts fail, IbClient becomes null, and IsConnected and PlaceOrder then
 * treat the adapter as disconnected.
 */
using System;
using Calrivio.Ats.IBNet;
using Final;

internal class IbAccountAdapter
{
    /// <summary>
    /// Next IB order id to send. It is set by m_client_NextValidId and raised by one after each
    /// order is sent.
    /// </summary>
    int m_nextOrderId;

    public IBClient IbClient;
    private Logger Log;


    /// <summary>
    /// The text is run through String.Format before "IB: " is prefixed, so literal braces in f must
    /// be doubled.
    /// </summary>
    void Info(string f, params object[] a)
    {
        Log.LogMessage("INFO", "IB: " + String.Format(f, a));
    }

    internal IbAccountAdapter()
    {

        Log = new Logger("IBAccount", "IBAccount", "IBAccount");
        IbClient = new IBClient();
        IbClient.ThrowExceptions = true;

        // Handlers are attached before Connect, so any event the client raises while connecting
        // already reaches them.
        IbClient.TickPrice += new EventHandler<TickPriceEventArgs>(m_client_TickPrice);
        IbClient.TickSize += new EventHandler<TickSizeEventArgs>(m_client_TickSize);
        IbClient.Error += new EventHandler<ErrorEventArgs>(m_client_Error);
        IbClient.NextValidId += new EventHandler<NextValidIdEventArgs>(m_client_NextValidId);
        IbClient.UpdateMarketDepth += new EventHandler<UpdateMarketDepthEventArgs>(m_client_UpdateMarketDepth);
        IbClient.RealTimeBar += new EventHandler<RealTimeBarEventArgs>(m_client_RealTimeBar);
        IbClient.OrderStatus += new EventHandler<OrderStatusEventArgs>(m_client_OrderStatus);
        IbClient.ExecDetails += new EventHandler<ExecDetailsEventArgs>(m_client_ExecDetails);
        IbClient.ConnectionClosed += new EventHandler<ConnectionClosedEventArgs>(m_client_ConnectionClosed);

        Info("Connecting to IB.");
        try
        {
            // Connects to port 7496 on the local host. If this throws, one retry passes 7485
            // instead of 7484 as the last argument. A second failure disposes the client and sets
            // it to null.
            IbClient.Connect("127.0.0.1", 7496, 7484);

        }
        catch (Exception ex)
        {
            Info("Failed to connect, going to try agian: {0}", ex.Message);
            try
            {
                IbClient.Connect("127.0.0.1", 7496, 7485);

            }
            catch (Exception ex2)
            {
                Info("Failed to connect, 2nd try: {0}", ex2.Message);
                IbClient.Dispose();
                IbClient = null;
            }

        }
    }
    internal bool IsConnected()
    {
        // A null client, left by two failed connection attempts, reports false instead of
        // throwing.
        return IbClient == null ? false : IbClient.Connected;
    }
    void m_client_ConnectionClosed(object sender, ConnectionClosedEventArgs e)
    {
        Info("Connection closed {0}", e);
    }
    /// <summary>
    /// Returns the order id sent to IB, or -1 when the client is null. A NaN p or stop leaves that
    /// price unset. OrderType values other than the four mapped ones become Unknown. Example: with
    /// m_nextOrderId at 100, the order goes out as 100, 100 is returned, and the next call uses
    /// 101.
    /// </summary>
    internal int PlaceOrder(Contract c, bool buy, NinjaTrader.Cbi.OrderType t, int q, double p, double stop, string name, string ocoGroup)
    {
        int id = -1;
        if (IbClient != null)
        {
            Order order = new Order()
            {
                Action = buy ? ActionSide.Buy : ActionSide.Sell,
                OutsideRth = true,
            };
            if (!double.IsNaN(p))
                order.LimitPrice = (decimal)p;
            if (!double.IsNaN(stop))
                order.AuxPrice = (decimal)stop;

            order.OrderType = t == NinjaTrader.Cbi.OrderType.StopLimit ? Calrivio.Ats.IBNet.OrderType.StopLimit :
                              t == NinjaTrader.Cbi.OrderType.Limit ? Calrivio.Ats.IBNet.OrderType.Limit :
                              t == NinjaTrader.Cbi.OrderType.Stop ? Calrivio.Ats.IBNet.OrderType.Stop :
                              t == NinjaTrader.Cbi.OrderType.Market ? Calrivio.Ats.IBNet.OrderType.Market : Calrivio.Ats.IBNet.OrderType.Unknown;
            order.TotalQuantity = q;
            if (ocoGroup != null)
                order.OcaGroup = ocoGroup;
            // The id is taken before sending and the counter is advanced only after
            // IbClient.PlaceOrder returns, so a call that throws leaves the counter unchanged.
            id = m_nextOrderId;
            IbClient.PlaceOrder(id, c, order);
            m_nextOrderId++;

        }
        else
        {
            Info("Cannot create order, client = null");
        }
        return id;
    }

    void m_client_ExecDetails(object sender, ExecDetailsEventArgs e)
    {
        Info("ExecDetails: {0},{1},{2},{3},{4},{5},OrderID:{6},PermId:{7},Price:{8},Qnt:{9},Side: {10},{11}",
            e.Contract.Symbol, e.Execution.AccountNumber, e.Execution.ClientId, e.Execution.Exchange,
            e.Execution.ExecutionId, e.Execution.Liquidation, e.Execution.OrderId, e.Execution.PermId,
            e.Execution.Price, e.Execution.Shares, e.Execution.Side, e.Execution.Time);


        Info("Execution on our order");
    }
    void m_client_RealTimeBar(object sender, RealTimeBarEventArgs e)
    {
        Info("Received Real Time Bar: " + e.Close);
    }
    void m_client_OrderStatus(object sender, OrderStatusEventArgs e)
    {
        Info("Order Status: OrderID:{0} Status {1} Remaining {2} AvgFill {3} Filled {4} PermID {5}",
            e.OrderId, e.Status, e.Remaining, e.AverageFillPrice, e.Filled, e.PermId);
    }
    void m_client_UpdateMarketDepth(object sender, UpdateMarketDepthEventArgs e)
    {
        Info("Tick ID: " + e.TickerId + " Tick Side: " + EnumDescConverter.GetEnumDescription(e.Side) + " Tick Size: " + e.Size + " Tick Price: " + e.Price + " Tick Position: " + e.Position + " Operation: " + EnumDescConverter.GetEnumDescription(e.Operation));
    }
    void m_client_NextValidId(object sender, NextValidIdEventArgs e)
    {
        Info("Next Valid Id: " + e.OrderId);
        // Each event overwrites the counter with the value IB reports, replacing any increments
        // made locally.
        m_nextOrderId = e.OrderId;
    }

    void m_client_TickSize(object sender, TickSizeEventArgs e)
    {
        Info("Tick Size: " + e.Size + " Tick Type: " + EnumDescConverter.GetEnumDescription(e.TickType));
    }
    void m_client_Error(object sender, ErrorEventArgs e)
    {
        Info("Error: " + e.ErrorMsg);
    }
    void m_client_TickPrice(object sender, TickPriceEventArgs e)
    {
        Info("Price: " + e.Price + " Tick Type: " + EnumDescConverter.GetEnumDescription(e.TickType));
    }

}
