namespace NinjaTrader.Cbi
{
    public class Account
    {
        public string Name ;
        /// <summary>
        /// Always returns null, so callers must handle null.
        /// </summary>
        public System.Collections.Generic.List<Position> Positions
        {
            get {return null; }
        }
        /// <summary>
        /// Always returns null and creates no order.
        /// </summary>
        public Order CreateOrder(Instrument instrument, OrderAction action, OrderType orderType, TimeInForce timeInForce, int quantity,
            double limitPrice, double stopPrice, string oco, string name)
        {
            return null;
        }
    }
}
