/*
 * A read-only view of bar times over a Bars series. Count passes straight through, and the indexer
 * counts back from the series' current bar.
 */
namespace NinjaTrader.Data
{
    using NinjaTrader.Cbi;
    using System;

    public class TimeSeries : ITimeSeries
    {
        // Fields
        private Bars bars;

        // Methods
        internal TimeSeries(Bars bars)
        {
            this.bars = bars;
        }

        // Properties
        public Bars Bars
        {
            get
            {
                return this.bars;
            }
        }

        public int Count
        {
            get
            {
                return this.bars.Count;
            }
        }

        public DateTime this[int barsBack]
        {
            get
            {
                // Index 0 is the current bar, so with CurrentBar 10 the value [3] reads bar 7's
                // time.
                return this.bars.Get(this.bars.CurrentBar - barsBack).Time;
            }
        }
    }
}
