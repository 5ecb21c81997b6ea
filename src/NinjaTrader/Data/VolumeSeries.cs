/*
 * Presents the bar volumes of a Bars collection as a double series indexed backward from the
 * collection's current bar.
 */
namespace NinjaTrader.Data
{
	public class VolumeSeries : IDataSeries
	{
		private Bars bars;

		internal VolumeSeries(Bars bars)
		{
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
			// Moves the cursor held by Bars, which any PriceSeries over the same collection also
			// reads.
			set { bars.CurrentBar = value; }
		}

		public double this[int barsBack]
		{
			get { return bars.Get(bars.CurrentBar - barsBack).Volume; }
		}
	}
}
