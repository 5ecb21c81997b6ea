/*
 * Wraps the inherited NTCollection list with Line-typed add, search, copy and index access.
 */
using System;
using System.ComponentModel;
using NinjaTrader.Cbi;

namespace NinjaTrader.Gui.Chart
{
	[Description("Collection of chart lines")]
	public class LineCollection : NTCollection
	{
		public LineCollection()
		{
		}

		public void Add(Line line)
		{
			List.Add(line);
		}

		public bool Contains(Line line)
		{
			return List.Contains(line);
		}

		public void CopyTo(Line[] array, int index)
		{
			List.CopyTo(array, index);
		}

		public int IndexOf(Line line)
		{
			return List.IndexOf(line);
		}

		public Line this[int index]
		{
			// The stored item is cast on read, so an item that is not a Line in the underlying
			// list throws InvalidCastException here.
			get { return (Line)List[index]; }
			set { List[index] = value; }
		}
	}
}
