/*
 * Typed wrapper over the NTCollection's underlying List that holds DataSeries objects. Each member
 * forwards to List, and the indexer casts on read.
 */
using System;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Data;

namespace NinjaTrader.Indicator
{
    #region IndicatorSeriesCollection
    /// <summary>
    /// A collection of data series.
    /// </summary>
    public class IndicatorSeriesCollection : NTCollection
    {
        #region Methods
        public void Add(DataSeries indicatorSeries)
        {
            List.Add(indicatorSeries);
        }

        public bool Contains(DataSeries value)
        {
            return List.Contains(value);
        }

        public void CopyTo(DataSeries[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(DataSeries value)
        {
            return List.IndexOf(value);
        }

        public void Remove(IndicatorBase indicatorSeries)
        {
            List.Remove(indicatorSeries);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The getter casts, so an item of any other type stored in List throws
        /// InvalidCastException here.
        /// </summary>
        public DataSeries this[int index]
        {
            get { return (DataSeries)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Same value as Count, under another name.
        /// </summary>
        public int Length 
        { 
            get { return Count; } 
        }
        #endregion
    }
    #endregion
}
