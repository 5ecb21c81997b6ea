/*
 * A mutable trading position that implements IPosition. It keeps market position, average price,
 * quantity and instrument in fields that the properties read and write with no checks. The
 * constructor gives every new position the same fixed starting numbers, and the profit-or-loss
 * query returns a constant instead of computing from its inputs.
 */
namespace NinjaTrader.Cbi
{
    using NinjaTrader.Data;

    public class Position : IPosition
    {
        // Fields
        private double avgPrice;
        private NinjaTrader.Cbi.Instrument instrument;
        private MarketPosition marketPosition;
        private int quantity;

        // Methods
        public Position()
        {
            // A new position is Flat but still carries quantity 1 and average price 1234.45, and
            // its instrument stays null until it is assigned.
            this.marketPosition = NinjaTrader.Cbi.MarketPosition.Flat;
            this.avgPrice = 1234.45;
            this.quantity = 1;
        }

        public double GetProfitLoss(double marketPrice, PerformanceUnit performanceUnit)
        {
            // Both arguments are ignored, so a market price of 0 and one of 5000 each give 100.0.
            return 100.0;
        }

        // Properties
        public double AvgPrice
        {
            get
            {
                return this.avgPrice;
            }
            set
            {
                this.avgPrice = value;
            }
        }

        public NinjaTrader.Cbi.Instrument Instrument
        {
            get
            {
                return this.instrument;
            }
            set
            {
                this.instrument = value;
            }
        }

        public MarketPosition MarketPosition
        {
            get
            {
                return this.marketPosition;
            }
            set
            {
                this.marketPosition = value;
            }
        }

        public int Quantity
        {
            get
            {
                return this.quantity;
            }
            set
            {
                this.quantity = value;
            }
        }
    }

    
}
