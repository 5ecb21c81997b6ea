/*
 * Presents one price field of a Bars collection as a series indexed backward from the collection's
 * current bar. Indexing resolves the absolute bar first, then selects or derives the price
 * according to the configured price type.
 */
using System;

namespace NinjaTrader.Data
{
	public class PriceSeries : IDataSeries
	{
		private Bars bars;
		private PriceType priceType;

		internal PriceSeries(Bars bars, PriceType priceTypeId)
		{
			priceType = priceTypeId;
			this.bars = bars;
		}

		public override string ToString()
		{
			return this[0].ToString();
		}

		public Bars Bars
		{
			get { return bars; }
		}

		public int Count
		{
			get { return bars.Count; }
		}

		internal int CurrentBarIndex
		{
			get { return bars.CurrentBar; }
			// Setting this moves the cursor held by Bars, so it also shifts what every PriceSeries
			// and VolumeSeries over the same Bars reads.
			set { bars.CurrentBar = value; }
		}

		public double this[int barsBack]
		{
			get
			{
				// barsBack 0 is the current bar; with CurrentBar 10 and barsBack 3 this reads bar
				// 7.
				IBar bar = bars.Get(bars.CurrentBar - barsBack);
				switch (priceType)
				{
					case PriceType.Close:
						return bar.Close;
					case PriceType.High:
						return bar.High;
					case PriceType.Low:
						return bar.Low;
					case PriceType.Median:
						return (bar.High + bar.Low) / 2d;
					case PriceType.Open:
						return bar.Open;
					// Typical price is the mean of low, high and close: 9, 12 and 11 give 32/3,
					// about 10.67.
					case PriceType.Typical:
						return (bar.Low + bar.High + bar.Close) / 3d;
					default:
						// An unrecognised price type fails only when a value is read, not when the
						// series is built.
						throw new Exception("Cbi.PriceSeries.Item: unexpected priceTypeId value " + (int)priceType);
				}
			}
		}
	}
}
