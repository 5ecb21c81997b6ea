/*
 * Offers a color-series surface that stores nothing. Every read returns Color.Empty, a count of
 * zero or no bars, and writes and Reset have no effect.
 */
using System.Drawing;

namespace NinjaTrader.Data
{
	public class ColorSeries
	{
		public ColorSeries()
		{
		}

		public Color Get(int index)
		{
			return Color.Empty;
		}

		public void Reset()
		{
		}

		public void Set(int index, Color value)
		{
		}

		public Bars Bars
		{
			get { return null; }
			set { }
		}

		public int Count
		{
			get { return 0; }
		}

		public Color this[int barsAgo]
		{
			get { return Color.Empty; }
			set { }
		}
	}
}
