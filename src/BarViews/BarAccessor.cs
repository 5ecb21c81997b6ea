/*
 * Exposes one bar of a Bars collection through IBar. It holds only the collection and an index,
 * and reads each price, the volume and the time from the collection on every property access.
 * Nothing is cached here.
 */
using System;
using NinjaTrader.Data;

namespace BarViews
{
	internal class BarAccessor : IBar
	{
		private Bars bars;
		private int index;

		internal BarAccessor(Bars bars, int index)
		{
			this.bars = bars;
			this.index = index;
		}

		public override string ToString()
		{
			// Joins the values with slashes in the order Open/High/Low/Close/Volume/Time, for
			// example 10/12/9/11/500 followed by the bar time.
			return string.Concat(new object[]
			{
				"", Open, "/", High, "/", Low, "/", Close, "/", Volume, "/", Time
			});
		}

		public double Close
		{
			get { return bars.GetValue(index, BarData.Close); }
		}

		public double High
		{
			get { return bars.GetValue(index, BarData.High); }
		}

		public double Low
		{
			get { return bars.GetValue(index, BarData.Low); }
		}

		public double Open
		{
			get { return bars.GetValue(index, BarData.Open); }
		}

		public DateTime Time
		{
			get { return bars.GetBarTime(index); }
		}

		public long Volume
		{
			get { return (int)bars.GetValue(index, BarData.Volume); }
		}

		public bool FirstBarOfSession
		{
			get { return false; }
		}

		public DailyBar DailyBarInfo
		{
			get { return null; }
		}
	}
}
