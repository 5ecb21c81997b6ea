/*
 * A minimal account: it carries a name, returns null for Positions, and builds orders that point
 * back to itself.
 */
namespace NinjaTrader.Cbi
{
    public class Account
    {
        public string Name ;
        public System.Collections.Generic.List<Position> Positions
        {
            get {return null; }
        }
        /// <summary>
        /// Creates an order of this account.
        /// </summary>
        public Order CreateOrder(Instrument instrument, OrderAction action, OrderType orderType, TimeInForce timeInForce, int quantity,
            double limitPrice, double stopPrice, string oco, string name)
        {
            Order order = new Order();
            order.Account = this;
            order.Instrument = instrument;
            order.OrderAction = action;
            order.OrderType = orderType;
            order.TimeInForce = timeInForce;
            order.Quantity = quantity;
            // Instrument and OrderType must already be set here. The LimitPrice setter rounds
            // using the instrument's MasterInstrument and rejects 0 for Limit or StopLimit, so a
            // Limit order with price 0 throws ArgumentException.
            order.LimitPrice = limitPrice;
            order.StopPrice = stopPrice;
            order.Oco = oco;
            order.Name = name;
            return order;
        }
    }
}
