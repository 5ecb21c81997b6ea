/*
 * Stores a true/false value per bar on top of a DataSeries by writing 1.0 or 0.0. A bar reads back
 * true only when its value is exactly 1.0, so a bar that was never set reads false. Count and the
 * barsAgo range checks come from the underlying series and its owner's CurrentBar.
 */
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
namespace NinjaTrader.Data
{
    using NinjaTrader.Indicator;

    public class BoolSeries
    {
        private DataSeries series;

        public BoolSeries(IndicatorBase indicator)
        {
            this.series = new DataSeries(indicator);
        }

        public BoolSeries(StrategyBase indicator)
        {
            this.series = new DataSeries(indicator);
        }

        public Bars Bars
        {
            get
            {
                return null;
            }
        }

        public int Count
        {
            get
            {
                return this.series.Count;
            }
        }

        /// <summary>
        /// Goes through the DataSeries indexer, so a barsAgo outside the owner's range throws.
        /// </summary>
        public bool this[int barsBack]
        {
            get
            {
                return (this.series[barsBack] == 1.0);
            }
        }

        public void Set(bool value)
        {
            this.series.Set(value ? 1.0 : 0.0);
        }

        public void Set(int barsAgo, bool value)
        {
            this.series.Set(barsAgo, value ? 1.0 : 0.0);
        }
    }
}
