/*
 * Keeps per-bar colors in an array that grows on demand, but only once a Bars is attached. Without
 * one, reads give Color.Empty and writes are dropped.
 */
using System;
using System.Drawing;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
	public class BarColorSeries
	{
		private Bars bars;
		internal Color[] colors = null;
		private int lastIndex = -1;

		public BarColorSeries()
		{
		}

		private void EnsureCapacity(int index)
		{
			while (colors == null || colors.Length <= index)
			{
				// The first growth allocates 2048 entries and each later one doubles, repeating
				// until index fits; index 5000 grows 2048 to 4096 to 8192.
				Color[] grown = new Color[(colors != null ? colors.Length : 1024) * 2];
				if (colors != null)
					colors.CopyTo(grown, 0);
				colors = grown;
				for (int i = lastIndex + 1; i < colors.Length; i++)
					colors[i] = Color.Empty;
			}
		}

		public void Reset()
		{
			// Clears only up to the last written index; before any write lastIndex is -1, so the
			// loop never touches the null array.
			for (int i = 0; i <= lastIndex; i++)
				colors[i] = Color.Empty;
		}

		public Bars Bars
		{
			get { return bars; }
			set { bars = value; }
		}

		public int Count
		{
			get { return lastIndex + 1; }
		}

		public Color this[int index]
		{
			get
			{
				if (bars == null)
					return Color.Empty;
				EnsureCapacity(index);
				return colors[index];
			}
			set
			{
				if (bars != null)
				{
					EnsureCapacity(index);
					colors[index] = value;
					// Count follows the most recently written index, not the highest: writing 100
					// then 5 leaves Count at 6.
					lastIndex = index;
				}
			}
		}
	}
}
