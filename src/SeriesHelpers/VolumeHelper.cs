/*
 * Exposes a Bars series' volume through DataSeriesHelper's double indexer.
 */
namespace SeriesHelpers
{
    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using NinjaTrader.Indicator;

    internal class VolumeHelper : DataSeriesHelper
    {
        public VolumeHelper(Bars bars) : base(bars)
        {
        }

        public override double this[int idx]
        {
            get
            {
                // The cast throws if DataSeries holds anything other than Bars, and idx goes to
                // Volume unchanged.
                return ((Bars) this.DataSeries).Volume[idx];
            }
        }
    }
}
