using System;

using NinjaTrader.Data;


namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Represents a data series that you access various data points off of bar values.
    /// </summary>
    public class DataSeriesHelper : IDataSeries
    {
        /// <summary>
        /// May be null. Count then reports 0 and the indexer returns 0.
        /// </summary>
        private IDataSeries dataSeries;
        private PriceType priceType = PriceType.Close;



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataSeries">The data series.</param>
        public DataSeriesHelper(IDataSeries dataSeries)
        {
            this.dataSeries = dataSeries;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataSeries">The data series.</param>
        /// <param name="priceType">In case the data series is a Bars object,
        /// this is the desired price type.</param>
        public DataSeriesHelper(IDataSeries dataSeries, PriceType priceType)
        {
            this.dataSeries = dataSeries;
            this.priceType = priceType;
        }

        /// <summary>
        /// Prints the current/latest DataSeries value.
        /// </summary>
        /// <returns>A string representative of DataSeries value</returns>
        public override string ToString()
        {
            // Throws if the underlying series has no bars at index 0.
            return this[0].ToString();
        }


        #region IDataSeries Members

        /// <summary>
        /// Gets the number of bars.
        /// </summary>
        public int Count
        {
            get {
                if (dataSeries != null)
                    return dataSeries.Count;
                return 0;
            }
        }


        /// <summary>
        /// Gets or sets the data series.
        /// </summary>
        /// <value>The data series.</value>
        public IDataSeries DataSeries
        {
            get { return dataSeries; }
            set { dataSeries = value; }
        }

        /// <summary>
        /// Gets the value of the series from barsAgo index.
        /// </summary>
        public virtual double this[int barsAgo]
        {
            get {
                if (dataSeries != null)
                {
                    // priceType is applied only when the source is a Bars. Any other series
                    // ignores it and returns its own value.
                    if (dataSeries is Bars)
                    {
                        switch (priceType)
                        {
                            case PriceType.Close : return ((Bars)dataSeries).Close[barsAgo];
                            case PriceType.High  : return ((Bars)dataSeries).High[barsAgo];
                            case PriceType.Low   : return ((Bars)dataSeries).Low[barsAgo];
                            case PriceType.Median: return ((Bars)dataSeries).Median[barsAgo];
                            case PriceType.Open  : return ((Bars)dataSeries).Open[barsAgo];
                            case PriceType.Typical:return ((Bars)dataSeries).Typical[barsAgo];
                            // A price type with no case here, for example a weighted price, throws
                            // at read time, not at construction.
                            default : throw new Exception("Indicator.DataSeriesHelper[barsAgo]: Unexpected price type " + priceType);
                        }
                    }
                    return dataSeries[barsAgo];
                }
                // A missing series reads as 0 rather than throwing, which can look like a real
                // price of zero.
                return 0;
            }
        }

        /// <summary>
        /// In case the data series is a Bars object, prepresents the desired price type.
        /// </summary>
        public PriceType PriceType
        {
            get { return priceType; }
            set { priceType = value; }
        }

        #endregion
    }
}
