/*
 * Immutable, serializable payloads for the gateway client's events: portfolio and account updates,
 * real-time bars, order status, price and size ticks, errors, the next order id, market-depth
 * changes and connection close. Each class copies its constructor arguments into readonly fields
 * and exposes them through get-only properties, so one handler of an event cannot change what
 * another handler sees. No class checks or converts its input, so values arrive exactly as the
 * raising code passed them. The [Serializable] attribute lets the runtime serializers copy an
 * instance, which also requires every field type, such as Contract or OrderStatus, to be
 * serializable.
 */
using System;

namespace Calrivio.Ats.IBNet
{
    [Serializable]
    public class UpdatePortfolioEventArgs : EventArgs
    {
        private readonly string accountName;
        private readonly decimal averageCost;
        private readonly Contract contract;
        private readonly decimal marketPrice;
        private readonly decimal marketValue;
        /// <summary>
        /// Position is a whole count held as int, while the prices and profit figures are decimal,
        /// so a fractional holding cannot be carried here.
        /// </summary>
        private readonly int position;
        private readonly decimal realizedPnl;
        private readonly decimal unrealizedPnl;

        /// <summary>
        /// The parameter order differs from the field order: position comes before the four prices,
        /// realizedPnl comes after unrealizedPnl, and accountName comes last. Nothing is checked,
        /// so a null contract or accountName is stored as null.
        /// </summary>
        public UpdatePortfolioEventArgs(Contract contract, int position, decimal marketPrice, decimal marketValue, decimal averageCost, decimal unrealizedPnl, decimal realizedPnl, string accountName)
        {
            this.contract = contract;
            this.accountName = accountName;
            this.realizedPnl = realizedPnl;
            this.unrealizedPnl = unrealizedPnl;
            this.averageCost = averageCost;
            this.marketValue = marketValue;
            this.marketPrice = marketPrice;
            this.position = position;
        }

        public Contract Contract
        {
            get { return contract; }
        }

        public int Position
        {
            get { return position; }
        }

        public decimal MarketPrice
        {
            get { return marketPrice; }
        }

        public decimal MarketValue
        {
            // MarketValue is stored as given and is not computed from Position and MarketPrice, so
            // the three agree only if the sender's values do.
            get { return marketValue; }
        }

        public decimal AverageCost
        {
            get { return averageCost; }
        }

        /// <summary>
        /// Unrealized and realized profit are independent values from the sender, and neither is
        /// derived here.
        /// </summary>
        public decimal UnrealizedPnl
        {
            get { return unrealizedPnl; }
        }

        public decimal RealizedPnl
        {
            get { return realizedPnl; }
        }

        public string AccountName
        {
            get { return accountName; }
        }
    }

    [Serializable]
    public class UpdateAccountValueEventArgs : EventArgs
    {
        /// <summary>
        /// Value is kept as text and is not parsed, so a handler must convert it itself according
        /// to Key. Currency and AccountName are passed through unchanged.
        /// </summary>
        private readonly string accountName;
        private readonly string currency;
        private readonly string key;
        private readonly string value;

        /// <summary>
        /// All four parameters are strings, so the order key, value, currency, accountName is not
        /// checked by the compiler, and swapping value and currency goes unnoticed.
        /// </summary>
        public UpdateAccountValueEventArgs(string key, string value, string currency, string accountName)
        {
            this.key = key;
            this.accountName = accountName;
            this.currency = currency;
            this.value = value;
        }

        public string Key
        {
            get { return key; }
        }

        public string Value
        {
            get { return value; }
        }

        public string Currency
        {
            get { return currency; }
        }

        public string AccountName
        {
            get { return accountName; }
        }
    }

    [Serializable]
    public class RealTimeBarEventArgs : EventArgs
    {
        private readonly decimal close;
        private readonly int count;
        private readonly decimal high;
        private readonly decimal low;
        private readonly decimal open;
        /// <summary>
        /// RequestId is stored as given and is the only field that can tell apart bars from
        /// different requests.
        /// </summary>
        private readonly int requestId;
        /// <summary>
        /// Time is a long stored exactly as passed, with no unit conversion applied here.
        /// </summary>
        private readonly long time;
        private readonly long volume;
        /// <summary>
        /// Wap is a double while the four prices are decimal, so comparing it with them needs an
        /// explicit conversion.
        /// </summary>
        private readonly double wap;

        /// <summary>
        /// The parameter order is requestId, time, open, high, low, close, volume, wap, count.
        /// Volume is a long and count is an int, so both are easy to pass in each other's place.
        /// </summary>
        public RealTimeBarEventArgs(int requestId, long time, decimal open, decimal high, decimal low, decimal close, long volume, double wap, int count)
        {
            this.requestId = requestId;
            this.time = time;
            this.open = open;
            this.high = high;
            this.low = low;
            this.close = close;
            this.volume = volume;
            this.wap = wap;
            this.count = count;
        }

        public int RequestId
        {
            get { return requestId; }
        }

        public long Time
        {
            get { return time; }
        }

        public decimal Open
        {
            get { return open; }
        }

        public decimal High
        {
            get { return high; }
        }

        public decimal Low
        {
            get { return low; }
        }

        public decimal Close
        {
            get { return close; }
        }

        public long Volume
        {
            get { return volume; }
        }

        public double Wap
        {
            get { return wap; }
        }

        public int Count
        {
            get { return count; }
        }
    }

    [Serializable]
    public class OrderStatusEventArgs : EventArgs
    {
        private readonly decimal averageFillPrice;
        private readonly int clientId;
        /// <summary>
        /// Filled and Remaining are ints stored as given, and nothing checks that they add up to
        /// any order size.
        /// </summary>
        private readonly int filled;
        private readonly decimal lastFillPrice;
        private readonly int orderId;
        private readonly int parentId;
        private readonly int permId;
        private readonly int remaining;
        private readonly string whyHeld;
        private readonly OrderStatus status;

        /// <summary>
        /// The order of the constructor parameters differs from the field layout: lastFillPrice
        /// comes after parentId rather than next to averageFillPrice, and whyHeld comes after
        /// clientId.
        /// </summary>
        public OrderStatusEventArgs(int orderId, OrderStatus status, int filled, int remaining, decimal averageFillPrice, int permId, int parentId, decimal lastFillPrice, int clientId, string whyHeld)
        {
            this.orderId = orderId;
            this.clientId = clientId;
            this.lastFillPrice = lastFillPrice;
            this.parentId = parentId;
            this.permId = permId;
            this.averageFillPrice = averageFillPrice;
            this.remaining = remaining;
            this.filled = filled;
            this.status = status;
            this.whyHeld = whyHeld;
        }

        public int OrderId
        {
            get { return orderId; }
        }

        public OrderStatus Status
        {
            get { return status; }
        }

        public int Filled
        {
            get { return filled; }
        }

        public int Remaining
        {
            get { return remaining; }
        }

        public decimal AverageFillPrice
        {
            get { return averageFillPrice; }
        }

        public int PermId
        {
            get { return permId; }
        }

        public int ParentId
        {
            get { return parentId; }
        }

        public decimal LastFillPrice
        {
            get { return lastFillPrice; }
        }

        public int ClientId
        {
            get { return clientId; }
        }

        public string WhyHeld
        {
            get { return whyHeld; }
        }
    }
    /// <summary>
    /// A price tick of a market-data request.
    /// </summary>
    [Serializable]
    public class TickPriceEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike RealTimeBarEventArgs and UpdateMarketDepthEventArgs, neither tick class carries a
        /// request or ticker id. Only the tick type and the value are kept.
        /// </summary>
        private readonly TickType tickType;
        private readonly decimal price;

        public TickPriceEventArgs(TickType tickType, decimal price)
        {
            this.tickType = tickType;
            this.price = price;
        }

        public TickType TickType
        {
            get { return tickType; }
        }

        public decimal Price
        {
            get { return price; }
        }
    }

    /// <summary>
    /// A size tick of a market-data request.
    /// </summary>
    [Serializable]
    public class TickSizeEventArgs : EventArgs
    {
        private readonly TickType tickType;
        /// <summary>
        /// Size is an int, while TickPriceEventArgs keeps its value as decimal.
        /// </summary>
        private readonly int size;

        public TickSizeEventArgs(TickType tickType, int size)
        {
            this.tickType = tickType;
            this.size = size;
        }

        public TickType TickType
        {
            get { return tickType; }
        }

        public int Size
        {
            get { return size; }
        }
    }

    /// <summary>
    /// An error or notice from the gateway.
    /// </summary>
    [Serializable]
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Only the message text is kept, with no separate numeric code, so a handler that must
        /// tell errors apart has to work from the string.
        /// </summary>
        private readonly string errorMsg;

        public ErrorEventArgs(string errorMsg)
        {
            this.errorMsg = errorMsg;
        }

        public string ErrorMsg
        {
            get { return errorMsg; }
        }
    }

    /// <summary>
    /// The next order id the gateway accepts.
    /// </summary>
    [Serializable]
    public class NextValidIdEventArgs : EventArgs
    {
        /// <summary>
        /// Only the id is carried, and keeping track of later ids is left to the handler.
        /// </summary>
        private readonly int orderId;

        public NextValidIdEventArgs(int orderId)
        {
            this.orderId = orderId;
        }

        public int OrderId
        {
            get { return orderId; }
        }
    }

    /// <summary>
    /// One change of a market-depth row.
    /// </summary>
    [Serializable]
    public class UpdateMarketDepthEventArgs : EventArgs
    {
        /// <summary>
        /// All six values are stored as passed. Nothing checks Position against a depth limit or
        /// Size for sign.
        /// </summary>
        private readonly int tickerId;
        private readonly int position;
        private readonly MarketDepthOperation operation;
        private readonly MarketDepthSide side;
        private readonly decimal price;
        private readonly int size;

        public UpdateMarketDepthEventArgs(int tickerId, int position, MarketDepthOperation operation, MarketDepthSide side, decimal price, int size)
        {
            this.tickerId = tickerId;
            this.position = position;
            this.operation = operation;
            this.side = side;
            this.price = price;
            this.size = size;
        }

        public int TickerId
        {
            get { return tickerId; }
        }

        public int Position
        {
            get { return position; }
        }

        public MarketDepthOperation Operation
        {
            get { return operation; }
        }

        public MarketDepthSide Side
        {
            get { return side; }
        }

        public decimal Price
        {
            get { return price; }
        }

        public int Size
        {
            get { return size; }
        }
    }

    /// <summary>
    /// Raised when the connection to the gateway ends.
    /// </summary>
    [Serializable]
    public class ConnectionClosedEventArgs : EventArgs
    {
    }
}
